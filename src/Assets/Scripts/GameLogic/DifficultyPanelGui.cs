/*
 * Runs the difficulty choice window: three radio buttons for Easy, Normal and Expert, each with a
 * localized description, plus an OK button. Show seeds the current GameplayMode, and Refresh
 * redraws every button from it. Clicking a mode only changes that field and refreshes; nothing
 * reaches the listener until OK is pressed, which hands over the mode held at that moment. All
 * four click actions are attached only in SetListener, so the buttons do nothing before it runs.
 */
using UnityEngine;
using DataBaseLib;
using UnityEngine.UI;

namespace GameLogic
{
    public class DifficultyPanelGui : WindowPanelGui
    {
        public interface IListener
        {
            void OnDifficultyWindowClose(GameplayMode gameplayMode);
        }
        private readonly ILocalizer Localizer;
        private readonly GameObjectGui CaptionFrame;
        private readonly TextGui Caption;
        private readonly RadioButtonGui EasyButton;
        private readonly RadioButtonGui NormalButton;
        private readonly RadioButtonGui ExpertButton;
        private readonly TextGui EasyDescription;
        private readonly TextGui NormalDescription;
        private readonly TextGui ExpertDescription;
        private readonly TooltipAnimButtonGui OkButton;
        private IListener Listener;
        /// <summary>
        /// This is the selected mode; GameplayMode.Unsellected means no choice yet and keeps the OK
        /// button disabled.
        /// </summary>
        private GameplayMode GameplayMode;

        public DifficultyPanelGui(ILocalizer localizer, IStateMachineShowTooltipPanel stateMachine, GameObject gameObject) : base(gameObject)
        {
            Localizer = localizer;
            CaptionFrame = new GameObjectGui(GetChild("CaptionFrame"));
            Caption = new TextGui(CaptionFrame.GetChild("Caption"));
            EasyButton = new RadioButtonGui(GetChild("EasyButton"), localizer, LocalizedTextType.Difficulty_Easy);
            NormalButton = new RadioButtonGui(GetChild("NormalButton"), localizer, LocalizedTextType.Difficulty_Normal);
            ExpertButton = new RadioButtonGui(GetChild("ExpertButton"), localizer, LocalizedTextType.Difficulty_Expert);
            EasyDescription = new TextGui(GetChild("EasyDescription"));
            NormalDescription = new TextGui(GetChild("NormalDescription"));
            ExpertDescription = new TextGui(GetChild("ExpertDescription"));
            // Button captions come from the localized types given here, while the window caption
            // and the descriptions are filled only in RefreshLocalization.
            OkButton = new TooltipAnimButtonGui(LocalizedTextType.Difficulty_OkButton, stateMachine, GetChild("OkButton"));
        }

        public static DifficultyPanelGui Find(ILocalizer localizer, IStateMachineShowTooltipPanel stateMachine)
        {
            GameObject gameObject = RenderHelper.Find("DifficultyPanelGui");
            return new DifficultyPanelGui(localizer, stateMachine, gameObject);
        }

        public void SetListener(IListener listener)
        {
            Listener = listener;
            EasyButton.SetClickAction(() => OnClick(GameplayMode.Easy), SoundType.ButtonClick);
            NormalButton.SetClickAction(() => OnClick(GameplayMode.Normal), SoundType.ButtonClick);
            ExpertButton.SetClickAction(() => OnClick(GameplayMode.Expert), SoundType.ButtonClick);
            // The lambda reads the GameplayMode field when clicked, not when wired, so OK reports
            // the latest choice.
            OkButton.SetClickAction(() => Listener.OnDifficultyWindowClose(GameplayMode), SoundType.ButtonClick);
        }

        public void RefreshLocalization()
        {
            Caption.SetText(Localizer.GetLocalizedText(LocalizedTextType.Difficulty));
            // Each radio button re-reads its own text from the localized type it was built with.
            EasyButton.RefreshLocalization();
            NormalButton.RefreshLocalization();
            ExpertButton.RefreshLocalization();
            EasyDescription.SetText(Localizer.GetLocalizedText(LocalizedTextType.Difficulty_EasyDescription));
            NormalDescription.SetText(Localizer.GetLocalizedText(LocalizedTextType.Difficulty_NormalDescription));
            ExpertDescription.SetText(Localizer.GetLocalizedText(LocalizedTextType.Difficulty_ExpertDescription));
        }

        private void OnClick(GameplayMode gameplayMode)
        {
            this.GameplayMode = gameplayMode;
            Refresh();
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            EasyButton.OnUpdate(elapse);
            NormalButton.OnUpdate(elapse);
            ExpertButton.OnUpdate(elapse);
            OkButton.OnUpdate(elapse);
        }

        /// <summary>
        /// For example, with Normal chosen, Normal is selected, unavailable and not interactable,
        /// so it cannot be clicked again. Easy and Expert are available, interactable and
        /// unselected, and OK is interactable. With Unsellected, all three are open and OK is
        /// disabled.
        /// </summary>
        private void Refresh()
        {
            OkButton.SetInteractable(GameplayMode != GameplayMode.Unsellected);

            EasyButton.SetAvailable(GameplayMode != GameplayMode.Easy);
            EasyButton.SetInteractable(GameplayMode != GameplayMode.Easy);
            EasyButton.SetSelected(GameplayMode == GameplayMode.Easy);

            NormalButton.SetAvailable(GameplayMode != GameplayMode.Normal);
            NormalButton.SetInteractable(GameplayMode != GameplayMode.Normal);
            NormalButton.SetSelected(GameplayMode == GameplayMode.Normal);

            ExpertButton.SetAvailable(GameplayMode != GameplayMode.Expert);
            ExpertButton.SetInteractable(GameplayMode != GameplayMode.Expert);
            ExpertButton.SetSelected(GameplayMode == GameplayMode.Expert);
        }

        public void Show(GameplayMode gameplayMode)
        {
            // The field is set before Refresh so the buttons reflect the passed mode when the
            // panel appears.
            this.GameplayMode = gameplayMode;
            Refresh();
            SetVisible(true);
        }
    }
}
