/*
 * Wraps the mosaic canvas GameObject, obtained either by instantiating its prefab or by finding it
 * by name. SetRealSize resizes the canvas to the screen.
 */
using UnityEngine;

namespace GameLogic
{
	public class MosaicCanvas : Canvas
	{
		/// <summary>
		/// The constructor is private, so instances come only from Create or from the two Find
		/// overloads.
		/// </summary>
		private MosaicCanvas(GameObject gameObject) : base(gameObject)
		{
		}

		public static MosaicCanvas Create()
		{
			var gameObject = RenderHelper.CreateGameObject("Gui/MosaicCanvasPref");
			return new MosaicCanvas(gameObject);
		}

		public static MosaicCanvas Find()
		{
			var gameObject = RenderHelper.Find("MosaicCanvasPref");
			return new MosaicCanvas(gameObject);
		}

		public static MosaicCanvas Find(string name)
		{
			var gameObject = RenderHelper.Find(name);
			return new MosaicCanvas(gameObject);
		}

		public void SetRealSize()
		{
			// The screen's pixel size is multiplied by the scale factor. For example, a
			// 1080-pixel-wide screen with s = 0.5 gives a width of 540.
			float s = GuiHelper.GetRealToVirtualScaleFactor();

			RectTransform rectTransform = GameObject.GetComponent<RectTransform>();
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width * s);
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height * s);
		}
	}
}
