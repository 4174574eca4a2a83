/*
 * Plays the animations of this puzzle, which handles only MirrorMovePuzzleFxProcess. Execute swaps
 * the two tiles on the grid and plays a sound; any other process type throws, and no renderer is
 * returned for one.
 */
using System;
using DataBaseLib;
using Utils;

namespace GameLogic
{
	public class Puzzle7FxController : PuzzleFxController<Puzzle7GridManager>
	{
		public Puzzle7FxController(Puzzle7GridManager puzzle7GridManager) : base(puzzle7GridManager)
		{
		}

		public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
		{
			if (fxProcess is MirrorMovePuzzleFxProcess)
			{
				return new PuzzleFxProcessRender<Puzzle7GridManager>(this, fxProcess);
			}
			return null;
		}

		public override void Execute(FxProcess fxProcess)
		{
			if (fxProcess is MirrorMovePuzzleFxProcess)
			{
				var moveFxProcess = fxProcess as MirrorMovePuzzleFxProcess;
				GridManager.Move(moveFxProcess.TileRightCoord1, moveFxProcess.TileRightCoord2);
				SoundManager.Instance.Play(SoundType.MirrorPuzzleTurn);
			}
			else
			{
				throw new Exception(string.Format("Unknown stateFxProcess {0}", fxProcess.GetType().Name.Envelope()));
			}
		}
	}
}
