/*
 * Fades a "puzzle completed" panel in and out and reports a left mouse click once the panel is
 * fully shown. Show and Hide only set the target of an animated bool. OnUpdate advances that bool,
 * maps it to canvas alpha, and toggles the object's active state when it leaves or returns to
 * zero. SetListener must be called before the panel reaches full visibility, because OnUpdate then
 * calls the listener.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class PuzzleCompletedPanelGui : GameObjectGui
    {
        public interface IListener
        {
            void OnPuzzleCompletedClick();
        }
        // state
        readonly MoveableBool
            Visible = new MoveableBool(false);

        // render
        readonly TextGui Message;

        // behaviour
        IListener Listener;

        /// <summary>
        /// Private; instances are built through Find.
        /// </summary>
        PuzzleCompletedPanelGui(ILocalizer localizer, GameObject gameObject)
            : base(gameObject)
        {
            Message = new TextGui(GetChild("Message"));
            Message.SetText(localizer.GetLocalizedText(LocalizedTextType.PuzzleCompleted));
            Visible.SetSpeed(3); // 1 / 3 seconds
            // Starts inactive to match Visible being false.
            SetActive(false);
        }

        public void Show()
        {
            Visible.Set(true);
        }

        public void Hide()
        {
            Visible.Set(false);
        }

        public static PuzzleCompletedPanelGui Find(ILocalizer localizer)
        {
            var gameObject = RenderHelper.Find("PuzzleCompletedPanelGui");
            return new PuzzleCompletedPanelGui(localizer, gameObject);
        }

        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            SetCanvasGroupAlpha(Visible.ValueFloat);
            // Activation is switched only when the zero state changes, not on every frame.
            if (Visible.IsZeroVersion.Changed)
            {
                SetActive(Visible.NoZero());
            }

            // Clicks during the fade-in are ignored until the value reaches one.
            if (Visible.IsOne() && Input.GetMouseButtonDown(0))
            {
                Listener.OnPuzzleCompletedClick();
            }
        }

        public void SetListener(IListener listener)
        {
            Listener = listener;
        }
    }
}
