/*
 * Assembles the paywall state. The constructor finds the scene objects, builds the controller over
 * both panels and registers it as their listener. After that, OnEnter and OnUpdate are passed
 * through to the controller. The state also reports its black panel and menu music.
 */
using UnityEngine;
using DataBaseLib;

namespace GameLogic
{
    public class PaywallState : State
    {
        readonly PaywallPanelGui PaywallPanelGui;
        readonly PaywallTopRightPanelGui PaywallTopRightPanelGui;

        readonly PaywallCotroller PaywallCotroller;

        readonly BlackZtmlPanelGui BlackZtmlPanelGui;

        readonly SceneHierarchy SceneHierarchy;

        public PaywallState(StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(stateMachineData, stateMachine)
        {
            // Constructing this adjusts the main camera's orthographic size and the shared static
            // GridScale as a side effect.
            SceneHierarchy = new SceneHierarchy();
            BlackZtmlPanelGui = BlackZtmlPanelGui.Find();
            // The state machine data is passed where a localizer is expected, so it supplies the
            // paywall texts.
            PaywallPanelGui = PaywallPanelGui.Find(stateMachine, stateMachineData);
            PaywallTopRightPanelGui = PaywallTopRightPanelGui.Find(stateMachine);
            PaywallCotroller = new PaywallCotroller(stateMachine, stateMachineData, PaywallTopRightPanelGui, PaywallPanelGui);

            // Registration must happen here, because the panels bind the controller's methods at
            // this point and clicks do nothing before it.
            PaywallTopRightPanelGui.SetListener(PaywallCotroller);
            PaywallPanelGui.SetListener(PaywallCotroller);
        }

        public override void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
        {
            PaywallCotroller.OnEnter(closeButtonAnimation, leftArrowButtonAnimation, rightArrowButtonAnimation);
        }

        public override void OnUpdate(float elapse)
        {
            PaywallCotroller.OnUpdate(elapse);
        }

        public override BlackZtmlPanelGui GetBlackZtmlPanelGui()
        {
            return BlackZtmlPanelGui;
        }

        public override MusicType GetMusicType()
        {
            // Menu music plays while the paywall is shown.
            return MusicType.Menu;
        }
    }
}
