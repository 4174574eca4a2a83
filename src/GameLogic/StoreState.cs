/*
 * Assembles the store screen: it builds the scene hierarchy, finds the panels in the scene,
 * creates the Fx controller and the store controller from the same instances, and then registers
 * the store controller as listener of the achievement buttons and of every panel. Entering and
 * updating are handed on to StoreController, and leaving hides the close button panel only when
 * hideCloseButton is set.
 */
using DataBaseLib;

namespace GameLogic
{
	public class StoreState : State
	{
		private readonly AchievementButtonController AchievementButtonController;
		private readonly StoreSceneHierarchy StoreSceneHierarchy;
		private readonly StoreFxController StoreFxController;
		private readonly StoreBottomLeftPanelGui StoreBottomLeftPanelGui;
		private readonly StoreBottomRightPanelGui StoreBottomRightPanelGui;
		private readonly StoreTopRightPanelGui StoreTopRightPanelGui;
		private readonly ShopPanelGui ShopPanelGui;
		private readonly StoreController StoreController;
		private readonly BlackZtmlPanelGui BlackZtmlPanelGui;

		public StoreState(
			StateMachineData stateMachineData, 
			IStateMachine stateMachine) : base(stateMachineData, stateMachine)
		{

			// The hierarchy has to be built first, because the achievement button controller is
			// given its camera.
			this.StoreSceneHierarchy = new StoreSceneHierarchy(stateMachineData.DataBase);
			this.AchievementButtonController = new AchievementButtonController(StoreSceneHierarchy.Camera, stateMachineData.DataBase, stateMachine);
			this.StoreBottomLeftPanelGui = GameLogic.StoreBottomLeftPanelGui.Find(stateMachine);
			this.StoreBottomRightPanelGui = GameLogic.StoreBottomRightPanelGui.Find(stateMachine);
			this.StoreTopRightPanelGui = GameLogic.StoreTopRightPanelGui.Find(stateMachine);

			// The shop panel receives the profile, database and asset bundle manager, unlike the
			// other panels, which only need the state machine.
			this.ShopPanelGui = GameLogic.ShopPanelGui.Find(stateMachine, stateMachineData.ProfileManager, stateMachineData.DataBase, stateMachineData.AssetBundleManager);
			this.BlackZtmlPanelGui = GameLogic.BlackZtmlPanelGui.Find();

			this.StoreFxController = new StoreFxController(
				StateMachineData,
				AchievementButtonController,
				StoreBottomLeftPanelGui,
				StoreBottomRightPanelGui,
				StoreSceneHierarchy,
				ShopPanelGui,
				StoreTopRightPanelGui);

			this.StoreController = new StoreController(
				StoreSceneHierarchy,
				AchievementButtonController,
				StoreFxController,
				StoreBottomLeftPanelGui,
				StoreBottomRightPanelGui,
				StoreTopRightPanelGui,
				ShopPanelGui,
				stateMachineData,
				stateMachine);

			
			// Listeners are attached only at the end, because StoreController is created after the
			// panels it listens to.
			AchievementButtonController.SetListener(StoreController);
			StoreBottomLeftPanelGui.SetListener(StoreController);
			StoreBottomRightPanelGui.SetListener(StoreController);
			StoreTopRightPanelGui.SetListener(StoreController);
			ShopPanelGui.SetListener(StoreController);
		}

		public override void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
		{
			this.StoreController.OnEnter(closeButtonAnimation, leftArrowButtonAnimation, rightArrowButtonAnimation);
		}

		public override void OnUpdate(float elapse)
		{
			this.StoreController.OnUpdate(elapse);
		}
		
		public override BlackZtmlPanelGui GetBlackZtmlPanelGui()
		{
			return this.BlackZtmlPanelGui;
		}

		/// <summary>
		/// Draws only the platform controller's cheat GUI and returns false.
		/// </summary>
		public override bool OnCheatGui()
		{
			this.StateMachineData.PlatformController.OnGui();
			return false;
		}

		/// <summary>
		/// The arrow flags have no effect in this state.
		/// </summary>
		public override void OnExit(bool hideCloseButton, bool hideLeftArrowButton, bool hideRightArrowButton)
		{
			if (hideCloseButton)
				this.StoreTopRightPanelGui.Hide();
		}
	}
}
