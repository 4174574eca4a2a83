/*
 * Enlarges a clickable element while the pointer is over it and it is available, easing toward
 * MaxScale through a MoveableBool. It also brings the element to the top of the draw order each
 * time the pointer enters.
 */
using UnityEngine.Events;
using Utils;

namespace GameLogic
{
    public class ScalableMixin
    {
        private const float MaxScale = 1.2f;
        private readonly ClickableGui ClickableGui;
        private readonly MoveableBool Scale = new MoveableBool(false);
        private UnityAction ActionOk;
        private UnityAction ActionFail;
        private VersionBool MouseOverVersion;
        private bool DrawOnTop = true;

        public ScalableMixin(ClickableGui clickableGui)
        {
            ClickableGui = clickableGui;
            Scale.SetSpeed(10, 10);
        }

        public void OnUpdate(float elapse)
        {
            // Hover alone is not enough, because an unavailable element stays at normal scale.
            Scale.Set(ClickableGui.GetOver() && ClickableGui.Available);
            Scale.OnUpdate(elapse);
            // The eased value is passed to Helper.Interpolate together with 1 and MaxScale, and
            // the result is used for both axes so the element keeps its proportions.
            var scale = Helper.Interpolate(Scale.ValueFloat, 1, MaxScale);
            ClickableGui.SetScale(scale, scale);

            MouseOverVersion.Set(ClickableGui.GetOver());
            // BecomeTrue fires only on the frame hover starts, so the object is reordered once per
            // entry rather than every frame. SetDrawOnTop(false) turns this off.
            if (DrawOnTop && MouseOverVersion.BecomeTrue())
                RenderHelper.DrawOnTop(ClickableGui.GameObject);
        }

        public void SetDrawOnTop(bool drawOnTop)
        {
            DrawOnTop = drawOnTop;
        }
    }
}
