/*
 * Shows a localized message that fades in, stays while a timer runs, then fades out. Show sets the
 * text, raises VisibleValue and restarts ShowAnimator; OnUpdate advances both, keeps the object
 * active while the value is nonzero and applies it as canvas group alpha, then calls Hide once the
 * timer finishes. SetTheme picks the text color for dark or light theme.
 */
using UnityEngine;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class MosaicMessagePanelGui : GameObjectGui
    {
		readonly ILocalizer Localizer;
        /// <summary>
        /// Eased visibility from 0 to 1; SetSpeed(3f) sets how fast it moves toward its target.
        /// </summary>
        readonly MoveableBool VisibleValue = new MoveableBool(false);
        readonly TextGui Text1;

        public MosaicMessagePanelGui(ILocalizer localizer, GameObject gameObject) : base(gameObject)
        {
            Localizer = localizer;
            Text1 = new TextGui(GetChild("Text1"));

            VisibleValue.SetSpeed(3f);

            SetActive(false);
        }

        public static MosaicMessagePanelGui Find(ILocalizer localizer)
        {
			GameObject gameObject = RenderHelper.Find("MosaicMessagePanelGui");
            return new MosaicMessagePanelGui(localizer, gameObject);
        }

		public static MosaicMessagePanelGui Create(ILocalizer localizer, GameObject canvas)
        {
            var gameObject = RenderHelper.CreateGameObject("Gui/MosaicMessagePanelGui");
            var bonusCompletedGui = new MosaicMessagePanelGui(localizer, gameObject);
            bonusCompletedGui.SetParent(canvas);
            return bonusCompletedGui;
        }

        SimpleAnimator ShowAnimator = new SimpleAnimator(2f);
        public void OnUpdate(float elapse)
        {
            VisibleValue.OnUpdate(elapse);

            ShowAnimator.OnUpdate(elapse);

            // The object stays active during the fade-out and is deactivated only once the value
            // reaches zero.
            SetActive(VisibleValue.NoZero());
            SetCanvasGroupAlpha(VisibleValue.ValueFloat);
            if (ShowAnimator.Finished)
            {
                Hide();
            }
        }

        public void SetTheme(bool darkTheme)
        {
            if (darkTheme)
            {
                Text1.SetColor(RenderHelper.Color(255, 248, 4, 255));
            }
            else
            {
                Text1.SetColor(RenderHelper.Color(0, 81, 206, 255));
            }
        }

        /// <summary>
        /// Calling again while visible replaces the text and restarts the timer, extending the
        /// display.
        /// </summary>
        public void Show(LocalizedTextType localizedTextType)
        {
            Text1.SetText(Localizer.GetLocalizedText(localizedTextType));
            VisibleValue.Set(true);
            ShowAnimator.Start();
        }

        void Hide()
        {
            VisibleValue.Set(false);
        }

        public interface IListener
        {
            void OnLoseResultOkButtonClick();
        }
    }
}
