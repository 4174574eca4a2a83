/*
 * Turns Puzzle5 effect steps into grid changes, and it handles only ShiftFxProcess. For a shift
 * step, it moves each tile listed in the step's dictionary through the grid manager. It then
 * places the extra tile at the step's sub-cell offset, animates that tile to its cell and plays a
 * sound. Any other step type throws with its type name, and GetPuzzleFxProcessRender returns null
 * for such steps.
 */
using System;
using System.Collections.Generic;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle5FxController : PuzzleFxController<Puzzle5GridManager>
    {
        public Puzzle5FxController(Puzzle5GridManager puzzle5GridManager)
            : base(puzzle5GridManager)
        {
        }

        override public FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
        {
            if (fxProcess is ShiftFxProcess)
            {
                return new PuzzleFxProcessRender<Puzzle5GridManager>(this, fxProcess);
            }
            return null;
        }

        override public void Execute(FxProcess fxProcess)
        {
            if (fxProcess is ShiftFxProcess)
            {
                ShiftFxProcess unableFxProcess = fxProcess as ShiftFxProcess;
                foreach (var i in unableFxProcess.Dictionary)
                {
                    GridManager.Move(i.Key, i.Value);
                }
                GridManager.AdditionalPuzzleSetPosition(unableFxProcess.PositionDelta, unableFxProcess.AdditionalRealCoord, unableFxProcess.AdditionalRightCoord);
                GridManager.AdditionalPuzzleMoveTo(unableFxProcess.AdditionalRealCoord);
                SoundManager.Instance.Play(SoundType.Puzzle5Shift2);
            }
            else
            {
                throw new Exception(string.Format("Unknown stateFxProcess {0}", fxProcess.GetType().Name.Envelope()));
            }
        }
    }
}
