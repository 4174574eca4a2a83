/*
 * Shows a radio-style option with a localized label and a dot that fades in when selected.
 * SetSelected sets the dot's target. OnUpdate advances the fade and sets the dot's alpha, which
 * hover also changes.
 */
using DataBaseLib;
using RenderLib;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
	public class RadioButtonGui : ButtonGui
	{
		private readonly ILocalizer Localizer;
		private readonly LocalizedTextType LocalizedTextType;
		
		private readonly GameObjectGui DotFrame;
		private readonly GameObjectGui DotIcon;
		private readonly TextGui Text;
		private readonly MoveableBool DotVisible = new MoveableBool(false);

		public RadioButtonGui(GameObject gameObject, ILocalizer localizer, LocalizedTextType localizedTextType) :
			base(gameObject)
		{
			this.Localizer = localizer;
			this.LocalizedTextType = localizedTextType;

			this.DotFrame = new GameObjectGui(GetChild("DotFrame"));
			// DotIcon is built as an ImageGui but only its canvas-group alpha is used.
			this.DotIcon = new ImageGui(this.DotFrame.GetChild("DotIcon"));
			this.Text = new TextGui(this.GetChild("Text"));
			this.DotVisible.SetSpeed(3);

			// Setting the label in the constructor shows the text before any language refresh, so
			// the localizer must already be usable.
			this.RefreshLocalization();
		}

		public void RefreshLocalization()
		{
			this.Text.SetText(this.Localizer.GetLocalizedText(this.LocalizedTextType));
		}
		
		public override void OnUpdate(float elpase)
		{
			base.OnUpdate(elpase);
			this.DotVisible.OnUpdate(elpase);
			this.DotIcon.SetCanvasGroupAlpha(this.GetAlpha());
		}

		private float GetAlpha()
		{
			// Under the pointer the fade value is mapped onto 0.5 to 1.0, otherwise onto 0.0 to
			// 1.0, so hovering raises the lowest alpha the dot can have.
			if (this.GetOver())
				return Helper.Interpolate(this.DotVisible.ValueFloat, 0.5f, 1.0f);
			else 
				return Helper.Interpolate(this.DotVisible.ValueFloat, 0.0f, 1.0f);
		}

		public override void SetSelected(bool selected)
		{
			// The base selection state is applied first, then the dot's fade target follows it.
			base.SetSelected(selected);
			this.DotVisible.Set(selected);
		}
	}
}
