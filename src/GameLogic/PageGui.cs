/*
 * Shows a page that fades in and out and holds a set of localized text panels addressed by index.
 * SetPanelText records which text goes in which panel, and RefreshLocalization later writes the
 * localized strings into them. OnUpdate advances the fade and turns the GameObject on or off as
 * the fade leaves or reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;
using Assert = UnityEngine.Assertions.Assert;

namespace GameLogic
{
	public class PageGui : GameObjectGui
	{
		public PageGui(ILocalizer localizer, GameObject gameObject) :
			base(gameObject)
		{
			this.Localizer = localizer;
			// Speed 3 sets how fast the page fades.
			this.Visible.SetSpeed(3);
		}

		private readonly ILocalizer Localizer;
		private readonly MoveableBool Visible = new MoveableBool(false);
		private readonly Dictionary<int, LocalizedTextType> LocalizedTextTypeDictionary = new Dictionary<int, LocalizedTextType>();

		public void OnUpdate(float elapse)
		{
			this.Visible.OnUpdate(elapse);
			this.SetCanvasGroupAlpha(this.Visible.ValueFloat);

			// Activation is switched only when Visible's zero state flips, not every frame. The
			// page is deactivated once fully faded out and reactivated as soon as it starts to
			// fade in.
			if (this.Visible.IsZeroVersion.Changed)
			{
				this.SetActive(this.Visible.NoZero());
			}
		}

		public void SetVisible(bool visible)
		{
			this.Visible.Set(visible);
		}

		public void SetPanelText(int index, LocalizedTextType localizedTextType)
		{
			// Dictionary.Add throws ArgumentException if the same index is registered twice.
			this.LocalizedTextTypeDictionary.Add(index, localizedTextType);
		}

		public void RefreshLocalization()
		{
			foreach (var keyValuePair in LocalizedTextTypeDictionary)
			{
				// The index picks the child by name, so index 2 writes to "Panel2/Text". The
				// children are looked up again on each refresh.
				GameObjectGui gui = new GameObjectGui(this.GetChild("Panel" + keyValuePair.Key));
				TextGui text = new TextGui(gui.GetChild("Text"));
				text.SetText(this.Localizer.GetLocalizedText(keyValuePair.Value));
			}
		}
	}
}
