/*
 * Holds the grid cell and explosion type for an explosion effect, under the same grid-shake group
 * as the electro effect.
 */
using UnityEngine;
using Utils;
using DataBaseLib;
using NetLoggerLib;

namespace GameLogic
{
	public class AddExplosionFxProcess : FxProcess
	{
		public readonly Index2<LevelGrid> Coord;
		public readonly ExplosionType ExplosionType;

		public AddExplosionFxProcess(Index2<LevelGrid> coord, ExplosionType explosionType) : base (GroupType.GridShake)
		{
			Coord = coord;
			ExplosionType = explosionType;
		}
	}
}
