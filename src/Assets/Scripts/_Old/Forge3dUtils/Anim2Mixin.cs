/*
 * Drives a GUI element's Animator from its hover, availability and selection state, for a
 * ClickableGui that calls OnUpdate each frame and OnClickVirt on click. Hover and selection go
 * through VersionBool fields, so the draw-on-top step and the Selected parameter run only on a
 * transition. The Over parameter is rewritten every frame.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Anim2Mixin
    {
        private readonly ClickableGui ClickableGui;
        private readonly Animator Animator;
        private VersionBool MouseOverVersion = new VersionBool();
        private VersionBool SelectedVersion = new VersionBool();
        private bool DrawOnTop = true;

        public Anim2Mixin(ClickableGui clickableGui)
        {
            ClickableGui = clickableGui;
            Animator = AnimatorHelper.GetAnimator(ClickableGui);
        }

        public void OnUpdate(float elpase)
        {
            // Over animates only when the element is both hovered and available, so an unavailable
            // element shows no hover state.
            Animator.SetBool(AnimationTriggerType.Over, ClickableGui.GetOver() && ClickableGui.Available);
            MouseOverVersion.Set(ClickableGui.GetOver());
            if (DrawOnTop && MouseOverVersion.BecomeTrue())
            {
                RenderHelper.DrawOnTop(ClickableGui.GameObject);
            }
            SelectedVersion.Set(ClickableGui.Selected);
            if (SelectedVersion.Changed)
            {
                Animator.SetBool(AnimationTriggerType.Selected, SelectedVersion.CurrnetValue);
            }
        }

        public void OnClickVirt()
        {
            if (ClickableGui.Available)
            {
                Animator.SetTrigger(AnimationTriggerType.Click);
            }
        }

        public void ShowAnimation()
        {
            Animator.SetTrigger(AnimationTriggerType.Show);
        }

        public void SetDrawOnTop(bool drawOnTop)
        {
            DrawOnTop = drawOnTop;
        }
    }
}
