/*
 * Shows a tooltip after the pointer has rested on an interactable element for TooltipTime, and
 * hides it when the pointer leaves. OnUpdate tracks the hover edge with a VersionBool, starting
 * the SimpleAnimator timer on entry and stopping it on exit. When the timer reports finished, it
 * asks the state machine once to show the panel at the mouse position, and it hides the panel as
 * soon as hover ends. The owning button must call OnUpdate every frame.
 */
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class TooltipMixin
    {
        private const float TooltipTime = 1f;

        private readonly ITooltipable Tooltipable;
        private readonly IStateMachineShowTooltipPanel StateMachine;
        private readonly SimpleAnimator Timer = new SimpleAnimator(TooltipTime);
        private bool Enabled = true;
        private LocalizedTextType TooltipText;
        private string Text;
        /// <summary>
        /// Prevents repeated show requests during one hover, and is cleared when the tooltip is
        /// hidden.
        /// </summary>
        private bool TooltipShowed;
        private VersionBool OverVersion;

        public TooltipMixin(LocalizedTextType tooltipText, IStateMachineShowTooltipPanel stateMachine,
            ITooltipable tooltipable)
        {
            TooltipText = tooltipText;
            StateMachine = stateMachine;
            Tooltipable = tooltipable;
        }

        public TooltipMixin(string text, IStateMachineShowTooltipPanel stateMachine, ITooltipable tooltipable)
        {
            Text = text;
            StateMachine = stateMachine;
            Tooltipable = tooltipable;
        }

        public void OnUpdate(float elapse)
        {
            // A non-interactable element counts as not hovered. It never starts the timer, and it
            // hides a tooltip that is already shown.
            OverVersion.Set(Tooltipable.GetOver() && Tooltipable.GetInteractable());

            if (OverVersion.BecomeTrue())
                Timer.Start();

            if (OverVersion.BecomeFalse())
                Timer.Stop();

            Timer.OnUpdate(elapse);

            // Enabled only blocks new tooltips; one that is already shown still hides normally
            // when the pointer leaves.
            if (Timer.Finished && !TooltipShowed && Enabled)
            {
                // A non-null string wins over the localized key. Text changed while the tooltip is
                // shown is not applied until the next show.
                if (Text != null)
                    StateMachine.ShowTooltipPanel(Text, LinearSpaceHelper.GetMouseRealPosition());
                else
                    StateMachine.ShowTooltipPanel(TooltipText, LinearSpaceHelper.GetMouseRealPosition());

                TooltipShowed = true;
            }

            if (TooltipShowed && !OverVersion.CurrnetValue)
            {
                StateMachine.HideTooltipPanel();
                TooltipShowed = false;
            }
        }

        public void SetTooltipText(string text)
        {
            Text = text;
        }

        public void SetTooltipText(LocalizedTextType tooltipText)
        {
            TooltipText = tooltipText;
        }

        public void SetEnableTooltip(bool enable)
        {
            Enabled = enable;
        }
    }
}
