/*
 * A button that combines the Anim2Mixin animation with a TooltipMixin built from a localized text
 * key. OnUpdate advances the base button, then the animation, then the tooltip. Clicks are handed
 * to the animation mixin through OnClickVirt, and the tooltip can be switched off with
 * SetEnableTooltip.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class TooltipAnim2ButtonGui : ButtonGui
    {
        private readonly Anim2Mixin AnimMixin;
        private readonly TooltipMixin TooltipMixin;

        public TooltipAnim2ButtonGui(LocalizedTextType tooltipText, IStateMachineShowTooltipPanel stateMachine,
            GameObject gameObject) : base(gameObject)
        {
            AnimMixin = new Anim2Mixin(this);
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

        /// <summary>
        /// Overrides the base click hook so that the click plays through the animation mixin.
        /// </summary>
        protected override void OnClickVirt()
        {
            AnimMixin.OnClickVirt();
        }

        public void SetTooltipText(LocalizedTextType tooltipText)
        {
            TooltipMixin.SetTooltipText(tooltipText);
        }

        public void SetEnableTooltip(bool enable)
        {
            TooltipMixin.SetEnableTooltip(enable);
        }
    }
}
