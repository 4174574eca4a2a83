/*
 * Shows a button for another game whose click reports the button's URL to a listener. Its image
 * can be replaced with a downloaded texture.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;
using Assert = UnityEngine.Assertions.Assert;

namespace GameLogic
{
	public class MoreGamesButtonGui : AnimButtonGui
	{
		public MoreGamesButtonGui(GameObject gameObject) :
			base(gameObject)
		{
		}

		public string Url;
		public void SetListener(UiMoreGamesGui.IListener listener)
		{
			// The lambda reads Url when the button is clicked, so a Url set after SetListener is
			// still the one reported.
			this.SetClickAction(() =>{ listener.OnMoreGamesButtonClick(this.Url); }, SoundType.buttonClick);
		}

		public void SetupTexture(Texture2D texture)
		{
			// The sprite covers the whole texture and uses a bottom-left pivot; a null texture
			// throws when its width is read.
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
			this.SetSprite(sprite);
		}
	}
}
