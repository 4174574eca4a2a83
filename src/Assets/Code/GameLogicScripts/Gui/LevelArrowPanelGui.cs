/*
 * Controls the left and right level-navigation arrows, each inside its own animated panel, with a
 * lock overlay on the right arrow. The lock state is kept in two places: an instance MoveableBool,
 * which fades the lock and disabled overlays in OnUpdate, and a static field that seeds that fade
 * whenever Find or Create builds a new instance. SetLockVisible and UnlockRightArrow update both
 * copies and the right button's availability. The Play methods map an animation trigger onto the
 * show calls for each side, and OnUpdate must run each frame for the fades and button animations
 * to advance.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.Events;
using Utils;

namespace GameLogic
{
    public class LevelArrowPanelGui : GameObjectGui
    {
        public interface IListener
        {
            void OnLeftArrowButtonClick();
            void OnRightArrowButtonClick();
            void OnRightArrowButtonClickInactive();
        }

        private readonly IListener Listener;
        private readonly AnimGameObjectGui LeftPanel;
        private readonly AnimGameObjectGui RightPanel;
        private readonly TooltipAnimButtonGui LeftArrowButton;
        public readonly TooltipAnimButtonGui RightArrowButton;
        private readonly GameObjectGui RightArrowDisabled;
        public readonly GameObjectGui RightArrowLock;
        private readonly GameObjectGui RightArrowFramePart;
        private readonly Animator LockAnimator;

        private readonly MoveableBool LockVisible = new MoveableBool(true);
        /// <summary>
        /// Static, so the lock state outlives this object and is shared by every instance. The
        /// constructor reads it to start the fade at the last state set.
        /// </summary>
        private static bool _lockVisible;

        private LevelArrowPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject) :
            base(gameObject)
        {
            LeftPanel = new AnimGameObjectGui(GetChild("LeftPanel"));
            RightPanel = new AnimGameObjectGui(GetChild("RightPanel"));
            LeftArrowButton =
                new TooltipAnimButtonGui(LocalizedTextType.LeftArrowButtonTooltip, stateMachine,
                    LeftPanel.GetChild("LeftArrowButton"));
            RightArrowButton =
                new TooltipAnimButtonGui(LocalizedTextType.RightArrowButtonTooltip, stateMachine,
                    RightPanel.GetChild("RightArrowButton"));
            RightArrowLock = new GameObjectGui(RightArrowButton.GetChild("Lock"));
            RightArrowDisabled = new GameObjectGui(RightArrowButton.GetChild("Disabled"));
            RightArrowFramePart = new GameObjectGui(RightArrowButton.GetChild("FramePart"));
            LockAnimator = RightArrowLock.GameObject.GetComponentRelyable<Animator>();
            // The lock object stays active, and its visibility is handled through canvas-group
            // alpha in OnUpdate rather than through SetActive.
            RightArrowLock.SetActive(true);

            LockVisible.SetSpeed(6);
            LockVisible.Set(_lockVisible, true);
        }

        public static LevelArrowPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            var gameObject = RenderHelper.Find("LevelArrowPanelGui");
            return new LevelArrowPanelGui(stateMachine, gameObject);
        }

        public static LevelArrowPanelGui Create(IStateMachineShowTooltipPanel stateMachine, GameObject canvas)
        {
            var gameObject = RenderHelper.CreateGameObject("Gui/LevelArrowPanelGui");
            var levelArrow = new LevelArrowPanelGui(stateMachine, gameObject);
            levelArrow.SetParent(canvas);
            return levelArrow;
        }

        public void SetLockVisible(bool rightLock)
        {
            _lockVisible = rightLock;
            // Availability is set to the inverse of the lock, so the two agree after this call.
            RightArrowButton.SetAvailable(!rightLock);
            LockVisible.Set(rightLock);
        }

        public void OnUpdate(float elapse)
        {
            LockVisible.OnUpdate(elapse);
            LeftArrowButton.OnUpdate(elapse);
            RightArrowButton.OnUpdate(elapse);
            // The lock and disabled overlays share the fade value. The disabled overlay and the
            // frame part are also deactivated once the fade reaches zero.
            RightArrowLock.SetCanvasGroupAlpha(LockVisible.ValueFloat);
            RightArrowDisabled.SetCanvasGroupAlpha(LockVisible.ValueFloat);
            RightArrowDisabled.SetActive(LockVisible.NoZero());
            RightArrowFramePart.SetActive(LockVisible.NoZero());
        }

        public void SetListener(IListener listener)
        {
            LeftArrowButton.SetClickAction(new UnityAction(listener.OnLeftArrowButtonClick), SoundType.Cancel);
            // The right arrow also takes the listener's inactive callback, paired with
            // SoundType.NotAvailable, alongside the normal click handler.
            RightArrowButton.SetClickAction(new UnityAction(listener.OnRightArrowButtonClick),
                new UnityAction(listener.OnRightArrowButtonClickInactive), SoundType.Cancel, SoundType.NotAvailable);
        }

        public void LeftArrowButtonShow()
        {
            LeftPanel.Show();
            LeftArrowButton.ShowAnimation();
        }

        public void RightArrowButtonShow()
        {
            RightPanel.Show();
            RightArrowButton.ShowAnimation();
        }

        public void LeftArrowButtonHide()
        {
            LeftPanel.Hide();
        }

        public void RightArrowButtonHide()
        {
            RightPanel.Hide();
        }

        public void LeftArrowButtonShowInstantly()
        {
            LeftPanel.ShowInstantly();
        }

        public void RightArrowButtonShowInstantly()
        {
            RightPanel.ShowInstantly();
        }

        public void UnlockRightArrow()
        {
            // Unlike SetLockVisible(false), this also sets the IdleJimJim animation bool and
            // reactivates the button before fading the lock out.
            RightArrowButton.SetBoolTrigger(AnimationTriggerType.IdleJimJim, true);
            RightArrowButton.SetActive(true);
            RightArrowButton.SetAvailable(true);

            LockVisible.Set(false);
            _lockVisible = false;
        }

        public void LeftArrowButtonPlay(AnimationTriggerType animationTriggerType)
        {
            // Only Show and ShowInstantly act here; any other trigger type leaves the left arrow
            // unchanged.
            switch (animationTriggerType)
            {
                case AnimationTriggerType.Show:
                    LeftArrowButtonShow();
                    break;
                case AnimationTriggerType.ShowInstantly:
                    LeftArrowButtonShowInstantly();
                    break;
            }
        }

        public void RightArrowButtonPlay(AnimationTriggerType animationTriggerType)
        {
            switch (animationTriggerType)
            {
                case AnimationTriggerType.Show:
                    RightArrowButtonShow();
                    // The lock's show animation is triggered only while LockVisible reads true.
                    // The ShowInstantly path never triggers it.
                    if (LockVisible.ValueBool)
                        LockAnimator.SetTrigger(AnimationTriggerType.Show);
                    break;
                case AnimationTriggerType.ShowInstantly:
                    RightArrowButtonShowInstantly();
                    break;
            }
        }
    }
}
