/*
 * Turns mouse drags on a slider button into a clamped 0..1 slide position, and moves the button to
 * match. The button and its track share one axis chosen by the type, and the min and max virtual
 * coordinates map linearly onto 0..1. Callbacks fire at drag start, on every frame of the drag
 * with the new position, and at drag end.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Utils;

namespace GameLogic
{
	public class SliderController : IDragListener
	{
		public enum SliderControllerType
		{
			Horisontal,
			Vertical,
		}
		private readonly SliderButtonGui Button;
		private readonly SliderControllerType Type;
		private bool Drag;
		private Vector2 StartRealPosition;
		private Vector2 MouseRealDelta;
		private Action<float> OnDradStartAction;
		private Action<float> OnDradProcessAction;
		private Action<float> OnDradEndAction;

		private readonly LinearBijectionSimple Bijection;
		private float SlidePositionValue;

		public SliderController(SliderButtonGui button, float minValue, float maxValue, SliderControllerType type)
		{
			Button = button;
			Type = type;
			Bijection = new LinearBijectionSimple(minValue, maxValue, 0, 1);
		}

		public float SlidePosition
		{
			get { return SlidePositionValue; }
			set { SetSlidePosition(value); }
		}

		public void OnStartDrag()
		{
			Drag = true;
			StartRealPosition = Button.GetGlobalRealPosition();
			var mousePosition = GuiHelper.GetMouseRealPosition();
			// Keeps the offset between the grab point and the button, so the button doesn't jump
			// to the cursor when the drag starts.
			MouseRealDelta = StartRealPosition - mousePosition; 
			if (OnDradStartAction != null)
				OnDradStartAction(SlidePosition);
		}

		public void OnEndDrag()
		{
			Drag = false;
			if (OnDradEndAction != null)
				OnDradEndAction(SlidePosition);
		}

		public void OnUpdate(float elapse)
		{
			// Set before the early return, so the hover look ends on the first frame after the
			// drag stops.
			Button.ForceOver = Drag;
			if (Drag == false)
				return;

			var mousePosition = GuiHelper.GetMouseRealPosition();
			var position = mousePosition + MouseRealDelta;
			Button.SetGlobalRealPosition(position);

			// The position is read back from the moved button and then snapped onto the track by
			// SetSlidePosition; a drag past the max end leaves the button at the max and the
			// position at 1.
			var virtualPosition = Button.GetVirtualPosition();
			float slidePosition = 0;
			switch (Type)
			{
				case SliderControllerType.Horisontal:
					slidePosition = Bijection.MapToSpace2(virtualPosition.x);
					break;
				case SliderControllerType.Vertical:
					slidePosition = Bijection.MapToSpace2(virtualPosition.y);
					break;
			}

			SetSlidePosition(slidePosition);

			if (OnDradProcessAction != null)
				OnDradProcessAction(SlidePosition);
		}

		public void SetDragAction(Action<float> onDradStartAction, Action<float> onDradProcessAction, Action<float> onDradEndAction)
		{
			OnDradStartAction = onDradStartAction;
			OnDradProcessAction = onDradProcessAction;
			OnDradEndAction = onDradEndAction;
		}

		private void SetSlidePosition(float slidePosition)
		{
			// Clamping first means any value past either end lands the button exactly on that end
			// of the track.
			slidePosition = Helper.LimitDownUp(slidePosition, 0, 1);
			SlidePositionValue = slidePosition;

			// The off-axis coordinate is set to 0, so the button stays on the track line.
			var position = new Vector2();
			switch (Type)
			{
				case SliderControllerType.Horisontal:
					position = new Vector2(Bijection.MapToSpace1(slidePosition), 0);
					break;
				case SliderControllerType.Vertical:
					position = new Vector2(0, Bijection.MapToSpace1(slidePosition));
					break;
			}

			Button.SetVirtualPosition(position);
		}
	}
}
