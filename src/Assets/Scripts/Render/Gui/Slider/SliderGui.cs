/*
 * Slider widget that joins a child button named "Button" to a SliderController, which acts as its
 * drag listener. The widget exposes the controller's slide position and drag callbacks.
 */
using System;
using UnityEngine;

namespace GameLogic
{
	public class SliderGui : GameObjectGui
	{
		private readonly SliderButtonGui Button;
		private readonly SliderController SliderController;

		public SliderGui(float minValue, float maxValue, SliderController.SliderControllerType type, GameObject gameObject)
			: base(gameObject)
		{
			Button = new SliderButtonGui(GetChild("Button"));
			SliderController = new SliderController(Button, minValue, maxValue, type);
			Button.SetDragListener(SliderController);
		}

		public float SlidePosition
		{
			set { SliderController.SlidePosition = value; }
			get { return SliderController.SlidePosition; }
		}

		public void OnUpdate(float elapse)
		{
			// The button updates before the controller, so the controller's ForceOver setting is
			// applied from the next frame.
			Button.OnUpdate(elapse);
			SliderController.OnUpdate(elapse);
		}

		public void SetDragAction(Action<float> onDradStartAction, Action<float> onDradProcessAction, Action<float> onDradEndAction)
		{
			SliderController.SetDragAction(onDradStartAction, onDradProcessAction, onDradEndAction);
		}
	}
}
