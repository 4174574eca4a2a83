/*
 * Drives an Animator from a ClickableGui's hover and availability, and exposes Show and Click
 * triggers plus a passthrough for other bool parameters. The hover VersionBool makes the
 * draw-on-top call happen once when hover turns on, not on every frame that hover stays on.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class AnimMixin
    {
        private readonly ClickableGui ClickableGui;
        private readonly Animator Animator;
        private VersionBool MouseOverVersion = new VersionBool();
        private bool DrawOnTop = true;

        public AnimMixin(ClickableGui clickableGui)
        {
            ClickableGui = clickableGui;
            Animator = AnimatorHelper.GetAnimator(ClickableGui);
        }

        public void OnUpdate(float elpase)
        {
            Animator.SetBool(AnimationTriggerType.Over, ClickableGui.GetOver() && ClickableGui.Available);
            MouseOverVersion.Set(ClickableGui.GetOver());
            // Draw-on-top uses raw hover, not availability, so an unavailable element is still
            // passed to RenderHelper.DrawOnTop when hovered.
            if (DrawOnTop && MouseOverVersion.BecomeTrue())
            {
                RenderHelper.DrawOnTop(ClickableGui.GameObject);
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

        public void SetBoolTrigger(AnimationTriggerType triggerType, bool value)
        {
            Animator.SetBool(triggerType, value);
        }
    }
}
