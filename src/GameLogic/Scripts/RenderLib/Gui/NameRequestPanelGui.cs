/*
 * Shows a name-entry window used to create a profile. It has a text field, an OK button, an
 * optional close button and an error line. Two listeners are involved: the profile listener checks
 * each name, and the owner panel receives the OK and close clicks. Show pre-fills the field and
 * validates at once. OnUpdate then validates again after each edit, and the result enables OK or
 * disables it and shows a localized error.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;
using Assert = UnityEngine.Assertions.Assert;

namespace GameLogic
{
	public class NameRequestPanelGui : WindowPanelGui
	{
		/// <summary>
		/// Used only to validate names. It must be set through SetListener before Show or any edit,
		/// or validation fails.
		/// </summary>
		private ProfilePanelGui.IListener Listener;

		public NameRequestPanelGui(IStateMachineShowTooltipPanel stateMachine, ILocalizer localizer, GameObject gameObject) :
		base(gameObject)
		{
			this.Localizer = localizer;
			this.CaptionFrame2 = new GameObjectGui(this.GetChild("CaptionFrame2"));
			this.Caption2 = new TextGui(this.CaptionFrame2.GetChild("Caption2"));
			this.NameInputField = new InputFieldGui(this.GetChild("NameInputField"));
			this.NameOkButton = new TooltipAnimButtonGui(LocalizedTextType.buttonNameOk, stateMachine, this.GetChild("NameOkButton"));
			this.NameCloseButton = new TooltipAnimButtonGui(LocalizedTextType.buttonNameClose, stateMachine, this.GetChild("NameCloseButton"));
			this.ErrorFrame = new GameObjectGui(this.GetChild("ErrorFrame"));
			this.ErrorText = new TextGui(this.ErrorFrame.GetChild("ErrorText"));
		}

		public void RefreshLocalization()
		{
			this.Caption2.SetText(this.Localizer.GetLocalizedText(LocalizedTextType.nameRequestCaption2));
			// Only the caption and the field's placeholder are localized here. The error text is
			// localized each time validation runs, so it takes the new language at the next check.
			this.NameInputField.SetDefaultText(this.Localizer.GetLocalizedText(LocalizedTextType.nameRequestInputField));
		}

		public void SetListener(ProfilePanelGui.IListener listener1, IListener listener2)
		{
			this.Listener = listener1;
			// The field's text is read at click time, so the owner receives the name as it stands
			// when OK is pressed.
			this.NameOkButton.SetClickAction(() => { listener2.OnProfileNameOkButtonClick(this.NameInputField.Text); }, SoundType.buttonClick);
			this.NameCloseButton.SetClickAction(listener2.OnProfileNameCloseButtonClick, SoundType.buttonClick);
		}

		public override void OnUpdate(float elapse)
		{
			base.OnUpdate(elapse);

			this.NameOkButton.OnUpdate(elapse);
			this.NameCloseButton.OnUpdate(elapse);

			this.NameInputField.OnUpdate();

			// Validation runs only while the window is logically visible and only after a change.
			// Resetting the flag afterwards means each edit is checked once.
			if (this.VisibleValue.ValueBool && this.NameInputField.Changed)
			{
				this.RefrshNameOkButton();
				this.NameInputField.ResetChanged();
			}
		}

		/// <summary>
		/// Validating right after pre-filling makes the OK button and error line match the
		/// suggested name before any typing.
		/// </summary>
		public void Show(bool enableClose, string name)
		{
			this.SetVisible(true);
			this.NameInputField.SetFocus(name);
			this.NameCloseButton.SetInteractable(enableClose);
			this.RefrshNameOkButton();
		}

		public void Hide()
		{
			this.SetVisible(false);
		}

		private ILocalizer Localizer;

		private readonly GameObjectGui CaptionFrame2;
		private readonly TextGui Caption2;
		private readonly GameObjectGui ErrorFrame;
		private readonly TextGui ErrorText;

		private readonly InputFieldGui NameInputField;
		private readonly TooltipAnimButtonGui NameOkButton;
		private readonly TooltipAnimButtonGui NameCloseButton;

		public interface IListener
		{
			void OnProfileNameOkButtonClick(string name);
			void OnProfileNameCloseButtonClick();
		}

		private void RefrshNameOkButton()
		{
			// Ok enables the button and hides both error objects. Empty and ExistName disable it
			// and show the matching localized message. Any other result throws.
			switch (this.Listener.CheckPlayerName(this.NameInputField.Text))
			{
				case ProfilePanelGui.CreateProfileResult.Ok:
					this.NameOkButton.SetAvailable(true);
					this.NameOkButton.SetInteractable(true);
					this.ErrorText.SetActive(false);
					this.ErrorFrame.SetActive(false);
					break;
				case ProfilePanelGui.CreateProfileResult.Empty:
					this.NameOkButton.SetAvailable(false);
					this.NameOkButton.SetInteractable(false);
					this.ErrorText.SetActive(true);
					this.ErrorText.SetText(this.Localizer.GetLocalizedText(LocalizedTextType.nameErrorEmpty));
					this.ErrorFrame.SetActive(true);
					break;
				case ProfilePanelGui.CreateProfileResult.ExistName:
					this.NameOkButton.SetAvailable(false);
					this.NameOkButton.SetInteractable(false);
					this.ErrorText.SetActive(true);
					this.ErrorText.SetText(this.Localizer.GetLocalizedText(LocalizedTextType.nameErrorExist));
					this.ErrorFrame.SetActive(true);
					break;
				default: throw new ImpossibleCaseException();
			}
		}

		/// <summary>
		/// On mobile, subtracting (0, -250) adds 250 to the y coordinate, so a base position of (0,
		/// 100) becomes (0, 350). Other platforms keep the base position.
		/// </summary>
		protected override UnityEngine.Vector2 GetPosition(UnityEngine.Vector2 startPosition, float visible)
		{
			if (PlatformHelper.IsMobile())
			{
				return base.GetPosition(startPosition, visible) - new Vector2(0.0f, -250);
			}
			else
			{
				return base.GetPosition(startPosition, visible);
			}
		}
	}
}
