/*
 * Base for puzzle state. It holds the start settings, exposes their grid size, and keeps a
 * Complete flag. OnCompletePanelClick returns a result containing one fireworks effect, which the
 * controller runs after the completion click.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    // back end data
    public abstract class PuzzleProgress<TPuzzleStartSettings> : IPuzzleProgress
        where TPuzzleStartSettings : StartSettings
    {
        public TPuzzleStartSettings StartSettings;
        public int Row
        {
            get { return StartSettings.Row; }
        }

        public int Column
        {
            get { return StartSettings.Column; }
        }

        /// <summary>
        /// Set only by CheckComplete and never reset.
        /// </summary>
        public bool Complete { get; private set; }

        protected PuzzleProgress(TPuzzleStartSettings startSettings)
        {
            StartSettings = startSettings;

            Complete = false;
        }

        public void CheckComplete()
        {
            // Acts as a latch: once IsComplete has held, Complete stays true even if a later state
            // would not pass.
            if (IsComplete())
            {
                Complete = true;
            }
        }

        public abstract bool IsComplete();

        public MoveResult OnCompletePanelClick()
        {
            var result = new MoveResult();
            result.Add(new FireworksFxProcess());
            return result;
        }
    }
}
