/*
 * Turns mouse drags on a scroll mask into horizontal scrolling of its panel. OnStartDrag records
 * the mouse position and the scroll value. While dragging, OnUpdate sets the scroll to that value
 * plus the mouse's x offset and places the panel at the current scroll each frame. OnEndDrag hands
 * off to the MoveableFloat's inertia. AllowClick turns false once a drag moves more than 100 units
 * horizontally, and both drag start and drag end clear that flag.
 */
using System;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class DragController : IDragListener
	{
		readonly GameObjectGui ScrollMask;
		readonly GameObjectGui ScrollPanel;
		readonly float ScreenScale;

		readonly bool EnableDrag;
		Vector3 MouseStartDragPosition;
		float BeginDragScroll;
		bool DisableClick;

		public Vector3 Delta { get { return (Input.mousePosition - MouseStartDragPosition) / ScreenScale; } }
		public bool Drag { get; private set; }

		readonly Utils.MoveableFloat Scroll = new Utils.MoveableFloat(0);

		public float Position
		{
			get { return Scroll.Current; }
			set
			{
				Scroll.Set(value);
			}

		}

		public DragController(GameObjectGui scrollMask, GameObjectGui scrollPanel, bool addDragEvent, bool enableDrag)
		{
			EnableDrag = enableDrag;
			ScrollMask = scrollMask;
			ScrollPanel = scrollPanel;
			ScreenScale = 1;

			if (addDragEvent) scrollMask.SetDragListener(this);
		}

		public void SetScrollMinMax(float min, float max)
		{
			var virtualSize = ScrollMask.GetVirtualSize();
			// The lowest scroll aligns the content's end with the mask's right edge. For example,
			// max 1000 with a mask width of 400 gives MinValue -600. Narrower content would give
			// MinValue above min, so the clamp below pins both limits to min.
			Scroll.MinValue = -max + virtualSize.x;
			Scroll.MaxValue = min;
			if (Scroll.MinValue > Scroll.MaxValue) Scroll.MinValue = Scroll.MaxValue;
		}

		public void OnStartDrag()
		{
			if (!EnableDrag) return;
			MouseStartDragPosition = Input.mousePosition;
			Drag = true;
			DisableClick = false;
			BeginDragScroll = Scroll.Current;
		}

		public void OnEndDrag()
		{
			if (!EnableDrag) return;
			Drag = false;
			DisableClick = false;
			Scroll.MoveByInertia();
		}

		public void OnUpdate(float elapse)
		{
			// With dragging disabled the panel is never repositioned here; only SetScrollPosition
			// moves it.
			if (!EnableDrag) return;
			if (Drag)
			{
				Scroll.Set(BeginDragScroll + Delta.x);

				if (Math.Abs(Delta.x) > 100)
					DisableClick = true;
			}
			Scroll.OnUpdate(elapse);

			ScrollPanel.SetVirtualPosition(Scroll.Current, 0);
		}

		public bool AllowClick()
		{
			return !EnableDrag || !DisableClick;
		}

		public void ScrollToBottom()
		{
			if (Drag) return;
			Scroll.MoveToWithConstTime(Scroll.MaxValue, 1, Utils.Helper.Slow, false);

		}

		public void SetToBottom()
		{
			if (Drag) return;
			Scroll.Set(Scroll.MaxValue);
		}


		public void SetScrollPosition(float x)
		{
			Scroll.Set(x);
			ScrollPanel.SetVirtualPosition(Scroll.Current, 0);
		}
		
	}
}
