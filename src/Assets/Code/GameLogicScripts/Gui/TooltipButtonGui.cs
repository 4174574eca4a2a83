/*
 * A plain button with a hover tooltip, created from a literal string. OnUpdate advances the base
 * button before the tooltip.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class TooltipButtonGui : ButtonGui
    {
        private readonly TooltipMixin TooltipMixin;
        
        public TooltipButtonGui(string text, IStateMachineShowTooltipPanel stateMachine,
            GameObject gameObject) : base(gameObject)
        {
            TooltipMixin = new TooltipMixin(text, stateMachine, this);
        }

        public override void OnUpdate(float elpase)
        {
            base.OnUpdate(elpase);
            TooltipMixin.OnUpdate(elpase);
        }

        public void SetTooltipText(string text)
        {
            TooltipMixin.SetTooltipText(text);
        }
        
        /// <summary>
        /// The localized key is shown only while the string text is null, because TooltipMixin
        /// checks the string first.
        /// </summary>
        public void SetTooltipText(LocalizedTextType tooltipText)
        {
            TooltipMixin.SetTooltipText(tooltipText);
        }
    }
}
