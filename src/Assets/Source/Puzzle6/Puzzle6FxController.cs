/*
 * Turns Puzzle6 column and row move processes into tile animation and sound.
 * GetPuzzleFxProcessRender returns a generic render for the two move process types and null for
 * any other. Execute hands each pair in the process's list to the grid manager's Move, plays the
 * move sound, and throws for any other process type.
 */
namespace GameLogic {
    using System;
    using System.Collections.Generic;
    
    using UnityEngine;
    public class Puzzle6FxController : PuzzleFxController<Puzzle6GridManager>{
        public Puzzle6FxController(Puzzle6GridManager puzzle6GridManager) : base(puzzle6GridManager) {
        }
        
        #region implemented abstract members of FxController
        
        public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess) {
            if (fxProcess is Puzzle6MoveColumnFxProcess) {
                return new PuzzleFxProcessRender<Puzzle6GridManager>(this, fxProcess);
            } else if (fxProcess is Puzzle6MoveRowFxProcess) {
                return new PuzzleFxProcessRender<Puzzle6GridManager>(this, fxProcess);
            }

            // Any process other than a column or row move gets no render.
            return null;
        }

        public override void Execute(FxProcess fxProcess) {
            if (fxProcess is Puzzle6MoveColumnFxProcess) {
                var list = fxProcess as Puzzle6MoveColumnFxProcess;
                // Each key/value pair is passed to GridManager.Move. The overload that runs is
                // chosen by the pair's key and value types.
                foreach (var pair in list.List) {
                    GridManager.Move(pair.Key, pair.Value);
                }
                // The sound plays once per process, after every pair has been sent, not once per
                // pair.
                SoundManager.Instance.Play(DataBaseLib.SoundType.PuzzleMove);
            } else if (fxProcess is Puzzle6MoveRowFxProcess) {
                var list = fxProcess as Puzzle6MoveRowFxProcess;
                foreach (var pair in list.List) {
                    GridManager.Move(pair.Key, pair.Value);
                }
                SoundManager.Instance.Play(DataBaseLib.SoundType.PuzzleMove);
            } else {
                // The message wraps the concrete type name so an unhandled process type can be
                // identified.
                throw new Exception(string.Format("Unknown stateFxProcess {0}", Utils.Helper.Envelope(fxProcess.GetType().Name)));
            }
        }
        #endregion
    }
}
