/*
 * Base class for state-machine states. Every hook is a virtual no-op or default that subclasses
 * override, the shared services come from the StateMachineData passed in, and localization calls
 * are forwarded to that data's DataBase.
 */
using DataBaseLib;
using Utils;

namespace GameLogic {
	public class State : ILocalizer {
		public readonly string Name;
		protected readonly StateMachineData StateMachineData;
		protected readonly IStateMachine StateMachine;

		protected State(StateMachineData stateMachineData, IStateMachine stateMachine) {
			StateMachineData = stateMachineData;
			StateMachine = stateMachine;
			// Taken from the runtime type, so a SplashScreenState instance gets the Name
			// "SplashScreenState".
			Name = GetType().Name;
		}

		public LogMessager LogMessager {
			get { return StateMachineData.LogMessager; }
		}
		public DataBaseLib.DataBase DataBase {
			get { return StateMachineData.DataBase; }
		}
		public CheatManager CheatManager {
			get { return StateMachineData.CheatManager; }
		}
		public ProfileManager ProfileManager {
			get { return StateMachineData.ProfileManager; }
		}

		/// <summary>
		/// By default a state has no scene of its own (null), is not loaded asynchronously, and
		/// names "Loading" as its asynchronous-load scene.
		/// </summary>
		public virtual string GetScene() {
			return null;
		}

		public virtual bool LoadSceneAsync() {
			return false;
		}

		public virtual string GetSceneToAsyncLoad() {
			return "Loading";
		}

		public virtual void OnUpdate(float elapse) {}
		public virtual void OnMouseDown() {}
		public virtual void OnMouseUp() {}
		public virtual void OnGui() {}		
		public virtual bool OnCheatGui()
		{
			return false;
		}

		public virtual void OnEnter(AnimationTriggerType closeButtonAnimation,
		                            AnimationTriggerType leftArrowButtonAnimation,
		                            AnimationTriggerType rightArrowButtonAnimation)
		{
		}
		
		public virtual void OnErrorWhileEnter(){}
		public virtual void OnApplicationQuit(){}

		public virtual void RefreshLocalization(){}

		public string GetLocalizedText(LocalizedTextType type) {
			return DataBase.GetLocalizedText(type);
		}

		public string GetLocalizedNumber(int number) {
			return DataBase.GetLocalizedNumber(number);
		}

		public virtual BlackZtmlPanelGui GetBlackZtmlPanelGui() {
			return null;
		}

		public virtual void CloseButtonHideAnimation() {
		}

		public virtual void ArrowButtonHideAnimation() {
		}

		public virtual void OnExit(bool hideCloseButton, bool hideLeftArrowButton, bool hideRightArrowButton) {			
		}
		
		/// <summary>
		/// States play menu music unless they override this, as SplashScreenState does with None.
		/// </summary>
		public virtual MusicType GetMusicType() {
			return MusicType.Menu;
		}
	}
}
