/*
 * Drives the store's bottom-left panel: a tooltip bonus button that plays its animation when the
 * panel is shown, and an attention icon that fades through a visibility flag. OnUpdate has to run
 * every frame to advance the button and apply the icon's alpha.
 */
using Utils;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class StoreBottomLeftPanelGui : AnimGameObjectGui
    {
        public interface IListener
        {
            void OnBonusButtonClick();
        }

        private readonly IListener Listener;

        private readonly TooltipAnimButtonGui BonusButton;
        private readonly ImageGui AttentionIcon;
        /// <summary>
        /// Starts hidden, so the attention icon is transparent until SetAttention(true, ...).
        /// </summary>
        private readonly MoveableBool AttentionVisible = new MoveableBool(false);

        private StoreBottomLeftPanelGui(IStateMachineShowTooltipPanel stateMachine, 
            GameObject gameObject) : base(gameObject)
        {
            BonusButton = new TooltipAnimButtonGui(LocalizedTextType.BonusButton, 
                stateMachine, GetChild("BonusButton"));
            // The icon sits under the bonus button's own hierarchy.
            AttentionIcon = new ImageGui(BonusButton.GetChild("AttentionIcon"));
        }

        /// <summary>
        /// The flag is updated before its value is read, so this frame's alpha is applied.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            BonusButton.OnUpdate(elapse);
            AttentionVisible.OnUpdate(elapse);
            AttentionIcon.SetCanvasGroupAlpha(AttentionVisible.ValueFloat);
        }

        public static StoreBottomLeftPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            GameObject gameObject = RenderHelper.Find("StoreBottomLeftPanelGui");
            return new StoreBottomLeftPanelGui(stateMachine, gameObject);
        }

        /// <summary>
        /// The click goes straight to the listener method; the listener object itself is not stored
        /// here.
        /// </summary>
        public void SetListener(IListener listener)
        {
            BonusButton.SetClickAction(listener.OnBonusButtonClick, SoundType.ClickBack);
        }

        public override void Show()
        {
            base.Show();
            // The button animation starts after the base panel is shown.
            BonusButton.ShowAnimation();
        }

        /// <summary>
        /// skipProcess is forwarded to MoveableBool.Set unchanged, together with the visibility.
        /// </summary>
        public void SetAttention(bool visible, bool skipProcess)
        {
            AttentionVisible.Set(visible, skipProcess);
        }
    }
}
