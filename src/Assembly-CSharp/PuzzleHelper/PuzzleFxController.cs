/*
 * Base effects controller for puzzles. GetFxProcessRender first asks the derived class for a
 * renderer. Only if that returns null does it fall back to the shared fireworks, dummy and timeout
 * renderers, and it throws for any other process type. Fireworks spawns a firework at a random
 * point relative to the grid's center object.
 */
using System;
using Utils;

namespace GameLogic
{
    public abstract class PuzzleFxController<TPuzzleGridManager> : FxController, IFireworkFxController
        where TPuzzleGridManager : IPuzzleGridManager
    {
        protected readonly TPuzzleGridManager GridManager;
        /// <summary>
        /// A separate instance from the random source used to scramble the puzzle.
        /// </summary>
        readonly Random Random = new Random();

        protected PuzzleFxController(TPuzzleGridManager puzzle2GridManager)
        {
            GridManager = puzzle2GridManager;
        }

        public abstract FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess);

        public override FxProcessRender GetFxProcessRender(FxProcess fxProcess)
        {
            var fxProcessRender = GetPuzzleFxProcessRender(fxProcess);
            // A null result means the derived controller does not handle this process type.
            if (fxProcessRender != null)
            {
                return fxProcessRender;
            }

            if (fxProcess is FireworksFxProcess)
            {
                return new FireworksFxProcessRender(this, fxProcess as FireworksFxProcess);
            }

            if (fxProcess is DummyFxProcess)
            {
                return new DummyFxProcessRender(fxProcess as DummyFxProcess);
            }

            if (fxProcess is TimeoutFxProcess)
            {
                return new TimeoutFxProcessRender(fxProcess as TimeoutFxProcess);
            }

            // The message names the unhandled process class.
            throw new Exception(string.Format("Unknown stateFxProcess {0}", fxProcess.GetType().Name.Envelope()));
        }

        public IFxObject Fireworks(int type)
        {
            // NextDouble, which is in [0,1), is interpolated between -3 and 3 for x and between -2
            // and 2 for y. z is fixed at -2.
            var position = new UnityEngine.Vector3(
                Helper.Interpolate(Random.NextDouble(), -3, 3),
                Helper.Interpolate(Random.NextDouble(), -2, 2),
                -2);
            return F3DHelper.CreateFireworks(type, GridManager.GetCenterGameObject(), position);
        }
    }
}
