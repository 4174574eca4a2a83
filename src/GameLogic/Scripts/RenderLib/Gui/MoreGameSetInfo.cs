/*
 * Defines a SetInfo1 subtype for itself, passing fixed constructor arguments.
 */
using RenderLib;
using DataBaseLib;
using Utils;
using UnityEngine.Events;

namespace GameLogic
{
	public class MoreGameSetInfo : SetInfo1<MoreGameSetInfo>
	{
		public MoreGameSetInfo() :
			base(9, 1)
		{
		}
	}
}
