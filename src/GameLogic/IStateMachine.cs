/*
 * Joins the dialogue, tooltip, switcher and localization interfaces into one type.
 */
namespace GameLogic
{
    public interface IStateMachine : IStateMachineShowDialoguePanel, IStateMachineShowTooltipPanel, IStateMachineSwitcher, IStateMachineLocalization
    {
    }
}
