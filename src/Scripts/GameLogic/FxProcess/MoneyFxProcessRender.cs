/*
 * Shows a floating money label for a picked bonus on a GUI panel. Start instantiates the
 * BonusMoneyPref prefab under the panel at the start position and writes the bonus count into its
 * CountText child. Each update advances the animator built with 2, moves the label toward the end
 * position and fades it in and out. When the animator finishes, it calls SetNeedDestroy and
 * teardown destroys the label.
 */
using System;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class MoneyFxProcessRender : FxProcessRender
    {
        public MoneyFxProcessRender(GameObjectGui fxPanel, Vector2 startPosition, PickBonusFxProcess stateFxProcess) : base(stateFxProcess)
        {
            PickBonusStateFxProcess = stateFxProcess;
            FxPanel = fxPanel;
            StartPosition = startPosition;
            // The (0, 200) offset is converted from virtual to real GUI units before it is added,
            // so both endpoints are in real units, matching SetGlobalRealPosition.
            EndPosition = startPosition + GuiHelper.VirtualPositionToRealPosition(new Vector2(0, 200));
        }

        public override void OnStartProcess()
        {
            GameObjectGui = new GameObjectGui(RenderHelper.CreateGameObject("Gameplay/BonusMoneyPref"));
            GameObjectGui.SetParent(FxPanel);
            GameObjectGui.SetGlobalRealPosition(StartPosition);

            CountText = new TextGui(GameObjectGui.GetChild("CountText"));
            CountText.SetText(PickBonusStateFxProcess.Count.ToString());

            FlyAnimator.Start();
        }

        public override void OnUpdateProcess(float elapse)
        {
            FlyAnimator.OnUpdate(elapse);
            var alpha = GetAlpha(FlyAnimator.Progress);
            GameObjectGui.SetCanvasGroupAlpha(alpha);

            // Position changes only while the animator runs, but alpha is set on every update,
            // including the one where the animator finishes.
            if (FlyAnimator.InProgress)
            {
                var position = RenderHelper.Interpolate(FlyAnimator.Progress, StartPosition, EndPosition);
                GameObjectGui.SetGlobalRealPosition(position);
            }

            if (FlyAnimator.Finished) SetNeedDestroy();
        }

        /// <summary>
        /// Maps progress to opacity with a 0.25 ramp at each end. For example, 0.1 gives 0.4, 0.5
        /// gives 1, 0.9 gives 0.4 and 1 gives 0.
        /// </summary>
        private static float GetAlpha(float progress)
        {
            const float fadeIn = 0.25f;
            const float fadeOut = 0.25f;

            if (progress < fadeIn) return progress / fadeIn;
            if (progress < 1.0f - fadeOut) return 1.0f;
            return (1.0f - progress) / fadeOut;
        }

        public override void OnDestroyProcess()
        {
            GameObjectGui.Destroy();
        }

        private readonly PickBonusFxProcess PickBonusStateFxProcess;
        private readonly SimpleAnimator FlyAnimator = new SimpleAnimator(2);
        private readonly GameObjectGui FxPanel;
        private GameObjectGui GameObjectGui;
        private readonly Vector2 StartPosition;
        private readonly Vector2 EndPosition;
        private TextGui CountText;
    }
}
