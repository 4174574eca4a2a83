/*
 * Wraps the grid's GUI canvas, which holds a mode toggle button and an eye button, and links them
 * to a listener and to the eye controller. Create builds it from a prefab under a parent.
 * SetListener must be called before any eye hover event, because the hover callbacks forward to
 * the listener. Each update, the root's alpha follows the eye controller's border alpha.
 */
using UnityEngine;
using DataBaseLib;
using Utils;

namespace GameLogic
{
	public class MosaicGridCanvas : Canvas, IOverListener
    {
        private readonly MosaicEyeController MosaicEyeController;

        private readonly GameObjectGui Root;

        private readonly TooltipAnimButtonGui ModeButtonState;
        private readonly GameObjectGui Mode1;
        private readonly GameObjectGui Mode2;

        private readonly ButtonGui EyeButton;

		private IListener Listener;

		/// <summary>
		/// Finds the Root child and the mode button with its two mode indicators under it. The
		/// canvas registers itself as the eye button's hover listener.
		/// </summary>
		protected MosaicGridCanvas(IStateMachineShowTooltipPanel stateMachine, MosaicEyeController mosaicEyeController, GameObject gameObject)
			: base(gameObject)
		{
            this.MosaicEyeController = mosaicEyeController;

            this.Root = new GameObjectGui(this.GetChild("Root"));

			this.ModeButtonState = new TooltipAnimButtonGui(LocalizedTextType.Tip_ModelButton, stateMachine, this.Root.GetChild("ModeButtonState"));
            this.Mode1 = new GameObjectGui(this.ModeButtonState.GetChild("Mode1"));
            this.Mode2 = new GameObjectGui(this.ModeButtonState.GetChild("Mode2"));

            this.EyeButton = new ButtonGui(this.Root.GetChild("EyeButton"));
            this.EyeButton.SetOverListener(this);
        }

		/// <summary>
		/// The prefab is scaled to 0.01 under the parent and placed at its origin.
		/// </summary>
		public static MosaicGridCanvas Create(IStateMachineShowTooltipPanel stateMachine, MosaicEyeController mosaicEyeController, GameObject parent)
		{
			GameObject gameObject = RenderHelper.CreateGameObject("Gui/MosaicGridCanvasPref");
			gameObject.transform.SetParent(parent.transform);
			gameObject.transform.localScale = RenderHelper.FloatToScale(0.01f);
			gameObject.transform.localPosition = Vector3.zero;
            return new MosaicGridCanvas(stateMachine, mosaicEyeController, gameObject);
		}

		public void OnUpdate(float elapse)
		{
            this.ModeButtonState.OnUpdate(elapse);
            this.Root.SetCanvasGroupAlpha(this.MosaicEyeController.BorderAlpha);
        }

		/// <summary>
		/// The mode button click goes to the listener, with two sounds for its mode changes.
		/// </summary>
		public void SetListener(IListener listener)
		{
			this.Listener = listener;

            // Button

            this.ModeButtonState.SetClickAction(listener.OnGridSwitchModeClick, null, SoundType.Sound_mode_choose_1, SoundType.Sound_mode_choose_2);
        }

		/// <summary>
		/// Exactly one indicator is active for SetColor or SetDot; any other mode hides both.
		/// </summary>
		public void SetMode(ClickMode clickMode)
		{
            this.Mode1.SetActive(clickMode == ClickMode.SetColor);
            this.Mode2.SetActive(clickMode == ClickMode.SetDot);
        }

        public void OnStartOver()
        {
            this.Listener.OnGridEyeStartOver();
        }

        public void OnEndOver()
        {
            this.Listener.OnGridEyeEndOver();
        }

        public void RefreshButtonAvaibale()
        {
            this.ModeButtonState.SetAvailable(this.MosaicEyeController.ButtonsAvailable);
        }

		public interface IListener
		{
			void OnGridSwitchModeClick();

            void OnGridEyeStartOver();

            void OnGridEyeEndOver();
        }
    }
}
