/*
 * Animated button that also counts as hovered while ForceOver is set, which the slider controller
 * keeps on during a drag.
 */
using UnityEngine;

namespace GameLogic
{
	public class SliderButtonGui : AnimButtonGui
	{
		public bool ForceOver;

		public SliderButtonGui(GameObject gameObject)
			: base(gameObject)
		{
		}

		public override bool GetOver()
		{
			return base.GetOver() || ForceOver;
		}
	}
}
