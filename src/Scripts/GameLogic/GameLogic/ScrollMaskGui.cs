/*
 * Wraps a scroll mask whose ScrollPanel child is scrolled by an owned DragController. That
 * controller is registered as the mask's drag listener with dragging enabled, and OnUpdate and
 * SetScrollMinMax simply forward to it.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
	public class ScrollMaskGui : GameObjectGui
	{
		public readonly GameObjectGui ScrollPanel;
		readonly DragController DragController;

		public ScrollMaskGui(GameObject gameObject)
			: base(gameObject)
		{
			ScrollPanel = new GameObjectGui(GetChild("ScrollPanel"));
            DragController = new DragController(this, ScrollPanel, true, true);
        }

		public void OnUpdate(float elapse)
		{
			DragController.OnUpdate(elapse);
		}

		public void SetScrollMinMax(float min, float max)
		{
			DragController.SetScrollMinMax(min, max);
		}

	}
}
