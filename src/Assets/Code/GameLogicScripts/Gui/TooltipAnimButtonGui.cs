/*
 * A button that combines AnimMixin animation with a TooltipMixin, updated in the order base
 * button, animation, tooltip. Clicks go to the animation mixin through OnClickVirt, and the
 * tooltip text can be set either as a localized key or as a literal string.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class TooltipAnimButtonGui : ButtonGui
    {
        private readonly AnimMixin AnimMixin;
        private readonly TooltipMixin TooltipMixin;

        public TooltipAnimButtonGui(LocalizedTextType tooltipText, IStateMachineShowTooltipPanel stateMachine,
            GameObject gameObject) : base(gameObject)
        {
            AnimMixin = new AnimMixin(this);
            TooltipMixin = new TooltipMixin(tooltipText, stateMachine, this);
        }

        public override void OnUpdate(float elpase)
        {
            base.OnUpdate(elpase);
            AnimMixin.OnUpdate(elpase);
            TooltipMixin.OnUpdate(elpase);
        }

        public void ShowAnimation()
        {
            AnimMixin.ShowAnimation();
        }
        
        public void SetDrawOnTop(bool drawOnTop)
        {
            AnimMixin.SetDrawOnTop(drawOnTop);
        }

        protected override void OnClickVirt()
        {
            AnimMixin.OnClickVirt();
        }

        public void SetTooltipText(LocalizedTextType tooltipText)
        {
            TooltipMixin.SetTooltipText(tooltipText);
        }

        /// <summary>
        /// Inside TooltipMixin a non-null literal string takes precedence over the localized key.
        /// </summary>
        public void SetTooltipText(string text)
        {
            TooltipMixin.SetTooltipText(text);
        }

        /// <summary>
        /// Passes an animator bool through the animation mixin. LevelArrowPanelGui uses it to set
        /// IdleJimJim when unlocking the right arrow.
        /// </summary>
        public void SetBoolTrigger(AnimationTriggerType triggerType, bool value)
        {
            AnimMixin.SetBoolTrigger(triggerType, value);
        }
    }
}
