/*
 * Coordinates the profile screen, made of a main profile panel and a name-entry panel found under
 * the "ProfilePanelGui" scene object. It passes the external listener to both subpanels and
 * receives the name panel's OK and close clicks itself. It switches between the two panels:
 * creating a profile hides the main panel and opens name entry with a suggested name.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;
using Assert = UnityEngine.Assertions.Assert;

namespace GameLogic
{
	public class ProfilePanelGui : GameObjectGui, MainProfilePanelGui.IListener, NameRequestPanelGui.IListener
	{
		/// <summary>
		/// Returned by the listener's name check; NameRequestPanelGui uses it to enable or disable
		/// its OK button and show an error.
		/// </summary>
		public enum CreateProfileResult
		{	
			Ok,
			ExistName,
			Empty,
		}

		private ProfilePanelGui(IStateMachineShowTooltipPanel stateMachine, ILocalizer localizer, GameObject gameObject) :
		base(gameObject)
		{
			this.Localizer = localizer;
			this.MainProfilePanelGui = new MainProfilePanelGui(stateMachine, localizer, this.GetChild("MainProfilePanel"));
			this.NameRequestPanelGui = new NameRequestPanelGui(stateMachine, localizer, this.GetChild("NameRequestPanel"));
		}

		public static ProfilePanelGui Find(IStateMachineShowTooltipPanel stateMachine, ILocalizer localizer)
		{
			GameObject gameObject = RenderHelper.Find("ProfilePanelGui");
			return new ProfilePanelGui(stateMachine, localizer, gameObject);
		}

		public readonly MainProfilePanelGui MainProfilePanelGui;
		public readonly NameRequestPanelGui NameRequestPanelGui;
		
		public void RefreshLocalization()
		{
			this.MainProfilePanelGui.RefreshLocalization();
			this.NameRequestPanelGui.RefreshLocalization();
		}

		public interface IListener
		{
			void OnProfileOkButtonClick();
			void OnProfileRemoveButtonClick();
			CreateProfileResult CheckPlayerName(string playerName);
			string GetNewPlayerName();
			void OnProfileCreateButtonClick(string playerName);
			void OnProfileProfileButtonClick(Index1<ProfileSet> index);
		}

		private IListener Listener;

		/// <summary>
		/// Must be called before any create or name action, because Create and the subpanels call
		/// into the listener.
		/// </summary>
		public void SetListener(IListener listener)
		{
			this.Listener = listener;
			this.MainProfilePanelGui.SetListener(listener, this);
			this.NameRequestPanelGui.SetListener(listener, this);
		}

		/// <summary>
		/// Fetches a suggested name from the listener and pre-fills the name field with it.
		/// enableClose decides whether the close button on the name panel can be used.
		/// </summary>
		private void Create(bool enableClose)
		{
			this.MainProfilePanelGui.SetVisible(false);
			this.NameRequestPanelGui.Show (enableClose, this.Listener.GetNewPlayerName());
		}

		public void OnUpdate(float elapse)
		{
			this.MainProfilePanelGui.OnUpdate(elapse);
			this.NameRequestPanelGui.OnUpdate(elapse);
		}

		public void SetVisible(bool visible)
		{
			this.MainProfilePanelGui.SetVisible(visible);
		}

		/// <summary>
		/// Close is disabled here, so the player must confirm a name before leaving the name panel.
		/// </summary>
		public void CreateNewProfile()
		{
			this.Create(false);
		}
		
		private ILocalizer Localizer;
		/// <summary>
		/// Close is allowed here, so the player can cancel and return to the main panel.
		/// </summary>
		public void OnProfileCreateButtonClick()
		{
			this.Create(true);
		}

		public void OnProfileNameOkButtonClick(string name)
		{
			// The listener creates the profile first. Then both panels are hidden, so the profile
			// screen closes entirely rather than returning to the main panel.
			this.Listener.OnProfileCreateButtonClick(name);
			this.NameRequestPanelGui.Hide();
			this.MainProfilePanelGui.SetVisible(false);
		}

		public void OnProfileNameCloseButtonClick()
		{
			// Cancelling returns to the main panel without creating anything.
			this.NameRequestPanelGui.Hide(); 
			this.MainProfilePanelGui.SetVisible(true);
		}
	}
}
