/*
 * Draws a frame sprite along one grid row or column and keeps its colour in step with the
 * controller's shared line colour. It follows the IRender lifecycle of per-frame OnUpdate and a
 * one-time Destroy.
 */
using UnityEngine;

namespace GameLogic
{
	public class LineFrame : IRender
	{
		private readonly GameObject GameObject;
		private readonly SpriteRenderer SpriteRenderer;
		private readonly MosaicEyeController MosaicEyeController;

		public LineFrame(LineType lineType, int index, GameObject gridGameObject, MosaicEyeController mosaicEyeController)
		{
			MosaicEyeController = mosaicEyeController;
			// Only LineType.Column gets the vertical prefab, and every other line type gets the
			// horizontal one.
			GameObject = RenderHelper.CreateGameObject("Gameplay/" + (lineType != LineType.Column ? "LineFrameHorisontalPref" : "LineFrameVerticalPref"));
			GameObject.transform.SetParent(gridGameObject.transform);

			GameObject.transform.localPosition = GridHelper.GetLineFramePosition(lineType, index, 0.0f);
			GameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);
			SpriteRenderer = GameObject.GetComponent<SpriteRenderer>();
		}

		public bool Destroyed { get; private set; }

		public void OnUpdate(float elapse)
		{
			// The colour is copied only when the shared version reports a change, not on every
			// frame.
			if(MosaicEyeController.LineColorVersion.Changed)
				SpriteRenderer.color = MosaicEyeController.LineColorVersion.CurrentValue;
		}

		public void Destroy()
		{
			// The Destroyed flag makes repeat calls do nothing, so the object is destroyed at most
			// once.
			if (!Destroyed)
			{
				RenderHelper.DestroyGameObject(GameObject);
				Destroyed = true;
			}
		}
	}
}
