/*
 * Plays puzzle 9 swaps: both tiles are sent to their new real positions, the first one with first
 * set to true, and the moved sound plays. Only swap processes get a process render. Any other
 * process type gets null there and throws in Execute.
 */
using System;
using Utils;

namespace GameLogic
{
	public class Puzzle9FxController : PuzzleFxController<Puzzle9GridManager>
	{
		public Puzzle9FxController(Puzzle9GridManager puzzle9GridManager)
			: base(puzzle9GridManager)
		{
		}

		public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
		{
			if (fxProcess is SwapPuzzleFxProcess)
				return new PuzzleFxProcessRender<Puzzle9GridManager>(this, fxProcess);

			return null;
		}

		public override void Execute(FxProcess fxProcess)
		{
			if (fxProcess is SwapPuzzleFxProcess)
			{
				var swapPuzzleFxProcess = fxProcess as SwapPuzzleFxProcess;

                Puzzle9TileRender tileRender1 = GridManager.GetPuzzleTile(swapPuzzleFxProcess.RightTileCoord1);
                // The true/false flag tells the two tiles apart, which MoveTo uses to choose its
                // roll direction.
                tileRender1.MoveTo(swapPuzzleFxProcess.RealTileCoord1, true);
                Puzzle9TileRender tileRender2 = GridManager.GetPuzzleTile(swapPuzzleFxProcess.RightTileCoord2);
                tileRender2.MoveTo(swapPuzzleFxProcess.RealTileCoord2, false);

                SoundManager.Instance.Play(DataBaseLib.SoundType.puzzle_moved);
			}
			else
				throw new Exception("Unknown stateFxProcess {0}".Fmt(fxProcess.GetType().Name.Envelope()));
		}
	}
}
