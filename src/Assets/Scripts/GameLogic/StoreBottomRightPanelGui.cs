/*
 * Drives the store's bottom-right panel: a tooltip item button that plays its animation when the
 * panel is shown, and an attention icon that fades through a visibility flag. OnUpdate has to run
 * every frame to advance the button and apply the icon's alpha.
 */
using Utils;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class StoreBottomRightPanelGui : AnimGameObjectGui
    {
        public interface IListener
        {
            void OnItemButtonClick();
        }

        private readonly IListener Listener;

        private readonly TooltipAnimButtonGui ItemButton;
        private readonly ImageGui AttentionIcon;
        /// <summary>
        /// Starts hidden, so the attention icon is transparent until SetAttention(true, ...).
        /// </summary>
        private readonly MoveableBool AttentionVisible = new MoveableBool(false);

        private StoreBottomRightPanelGui(IStateMachineShowTooltipPanel stateMachine, 
            GameObject gameObject) : base(gameObject)
        {
            ItemButton = new TooltipAnimButtonGui(LocalizedTextType.ItemButton, 
                stateMachine, GetChild("ItemButton"));
            // The icon sits under the item button's own hierarchy.
            AttentionIcon = new ImageGui(ItemButton.GetChild("AttentionIcon"));
        }

        /// <summary>
        /// The flag is updated before its value is read, so this frame's alpha is applied.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            ItemButton.OnUpdate(elapse);
            AttentionVisible.OnUpdate(elapse);
            AttentionIcon.SetCanvasGroupAlpha(AttentionVisible.ValueFloat);
        }

        public static StoreBottomRightPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            GameObject gameObject = RenderHelper.Find("StoreBottomRightPanelGui");
            return new StoreBottomRightPanelGui(stateMachine, gameObject);
        }

        /// <summary>
        /// The click goes straight to the listener method; the listener object itself is not stored
        /// here.
        /// </summary>
        public void SetListener(IListener listener)
        {
            ItemButton.SetClickAction(listener.OnItemButtonClick, SoundType.ClickBack);
        }

        public override void Show()
        {
            base.Show();
            // The button animation starts after the base panel is shown.
            ItemButton.ShowAnimation();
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
