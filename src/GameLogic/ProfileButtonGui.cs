/*
 * Shows one profile slot button. A null name hides and disables the slot. A non-null name shows it
 * with that label. The selected flag switches the sprite and text colour between two looks stored
 * on a ProfileButtonMono component of the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;
using Assert = UnityEngine.Assertions.Assert;

namespace GameLogic
{
	public class ProfileButtonGui : AnimButtonGui
	{
		public ProfileButtonGui(GameObject gameObject) :
			base(gameObject)
		{
			// The ProfileButtonMono component is fetched once and holds the sprites and colours
			// for both looks.
			this.ProfileButtonMono = RenderHelper.GetComponentRelyable<ProfileButtonMono>(this.GameObject);
		}

		private readonly ProfileButtonMono ProfileButtonMono;

		public void Set(string name, bool selected)
		{
			// A null name marks an empty slot. The text is also cleared, so a later reuse shows no
			// old name.
			if(name != null)
			{
				this.SetActive(true);
				this.SetText(name);
				this.SetInteractable(true);
				this.SetAvailable(true);
			}
			else
			{
				this.SetActive(false);
				this.SetText(string.Empty);
				this.SetInteractable(false);
				this.SetAvailable(false);
			}

			// The look is applied even to a hidden slot, so the sprite is already correct when the
			// slot is shown again.
			if (selected)
			{
				this.SetSprite(this.ProfileButtonMono.SpriteEnabled);
				this.SetTextColor(this.ProfileButtonMono.ColorEnabled);
			}
			else
			{
				this.SetSprite(this.ProfileButtonMono.SpriteDisabled);
				this.SetTextColor(this.ProfileButtonMono.ColorDisabled);
			}
		}
	}
}
