/*
 * Fades a named scene sprite in and out. SetVisible sets the target of a MoveableBool, and
 * OnUpdate advances it. Only when the tracked float actually changes does OnUpdate tint the sprite
 * white with that alpha, deactivating it at zero. GetPosition returns the world position of the
 * child named center.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class ItemRender
	{
		readonly GameObject GameObject;
		readonly GameObject CenterGameObject;
		readonly SpriteRenderer SpriteRenderer;
		readonly MoveableBool Visible = new MoveableBool(false);
		VersionFloat01 VisibleVersion;

		public ItemRender(string gameObjectName)
		{
			GameObject = RenderHelper.Find(gameObjectName);
			CenterGameObject = RenderHelper.GetChild(GameObject, "center");
			SpriteRenderer = GameObject.GetComponent<SpriteRenderer>();
		}

		public void SetVisible(bool visible, bool skipProcess)
		{
			Visible.Set(visible, skipProcess);
		}

		public void OnUpdate(float elapse)
		{
			Visible.OnUpdate(elapse);

			VisibleVersion.Set(Visible.ValueFloat);

			if (VisibleVersion.Changed)
			{
				SpriteRenderer.color = RenderHelper.WhiteColor(VisibleVersion.CurrnetValue);
				SpriteRenderer.gameObject.SetActive(Visible.NoZero());
			}
		}

		public Vector3 GetPosition()
		{
			return CenterGameObject.transform.position;
		}
	}
}
