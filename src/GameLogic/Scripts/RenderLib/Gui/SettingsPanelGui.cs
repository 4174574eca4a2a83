/*
 * Coordinates the settings screen, made of a main settings window and three picker windows for
 * language, crystal and dot, all found under "SettingsPanelGui". It is the listener of all four
 * windows. Most events pass straight to an external listener, and picker buttons swap the main
 * window for the matching picker. Refresh methods push current state from SettingsManager and
 * CursorManager into the windows; RefreshAll runs every one of them. SetListener must be called
 * before any event arrives, because forwarded events call Listener directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;
using Assert = UnityEngine.Assertions.Assert;

namespace GameLogic
{
	public class SettingsPanelGui : GameObjectGui, LanguageWindowPanelGui.IListener, SettingsWindowPanelGui.IListener, CrystalWindowPanelGui.IListener, DotWindowPanelGui.IListener
	{
		public interface IListener
		{
			void OnSettingsOkButtonClick();
			void OnSettingsSetSoundVolume(float volume);
			void OnSettingsSetMusicVolume(float volume);
			void OnChangeFullscreen(bool fullscreen);
			void OnChangeCustomCursor(bool customCursor);
			void OnChangeDarkTheme(bool darkTheme);
			void OnSettingsDifficultyButtonClick();
			void OnSettingsInstructionButtonClick();
			void OnSettingsSkipButtonClick();
			void OnSettingsMainMenuButtonClick();
			void OnSettingsBackButtonClick();
			void OnSelectLanguage(string languageId);
			void OnSelectCrystal(Index1<CrystalSet> crystalIndex);
			void OnSelectDot(Index1<DotSet> dotIndex);
		}

		public SettingsPanelGui(SettingsWindowPanelGui.StateType stateType, IStateMachineShowTooltipPanel stateMachine, ApplicationConfig applicationConfig, SettingsManager settingsManager, CursorManager cursorManager, AssetBundleManager assetBundleManager, ResourceReferenceManager resourceReferenceManager, ILocalizer localizer, GameObject gameObject) :
			base(gameObject)
		{
			// Each window gets only the services it uses and its own named child object.
			this.LanguageWindowPanelGui		 = new LanguageWindowPanelGui	 (localizer, applicationConfig, settingsManager, assetBundleManager, this.GetChild("LanguageWindowPanelGui"          ));
			this.SettingsWindowPanelGui		 = new SettingsWindowPanelGui	 (stateType, stateMachine, assetBundleManager, applicationConfig, settingsManager, localizer, resourceReferenceManager, this.GetChild("SettingsWindowPanelGui"          ));
			this.CrystalWindowPanelGui		 = new CrystalWindowPanelGui	 (localizer, settingsManager, resourceReferenceManager, this.GetChild("CrystalWindowPanelGui"          ));
			this.DotWindowPanelGui			 = new DotWindowPanelGui		 (localizer, settingsManager, resourceReferenceManager, this.GetChild("DotWindowPanelGui"          ));

			this.CursorManager				 = cursorManager;
			this.SettingsManager			 = settingsManager;
			this.ResourceReferenceManager	 = resourceReferenceManager;
			// The three pickers are wired here, but the main window is wired only in SetListener,
			// once there is an external listener to forward to.
			this.LanguageWindowPanelGui		.SetListener(this);
			this.CrystalWindowPanelGui		.SetListener(this);
			this.DotWindowPanelGui			.SetListener(this);
		}
		
		public static SettingsPanelGui Find(SettingsWindowPanelGui.StateType stateType, IStateMachineShowTooltipPanel stateMachine, ApplicationConfig applicationConfig, SettingsManager settingsManager, CursorManager cursorManager, AssetBundleManager assetBundleManager, ResourceReferenceManager resourceReferenceManager, ILocalizer localizer)
		{
			GameObject gameObject = RenderHelper.Find("SettingsPanelGui");
			return new SettingsPanelGui(stateType, stateMachine, applicationConfig, settingsManager, cursorManager, assetBundleManager, resourceReferenceManager, localizer, gameObject);
		}

		private readonly ResourceReferenceManager ResourceReferenceManager;
		
		public void RefreshLocalization()
		{
			this.SettingsWindowPanelGui.RefreshLocalization();
			this.LanguageWindowPanelGui.RefreshLocalization();
			this.CrystalWindowPanelGui.RefreshLocalization();
			this.DotWindowPanelGui.RefreshLocalization();
		}

		private readonly LanguageWindowPanelGui LanguageWindowPanelGui;
		private readonly SettingsWindowPanelGui SettingsWindowPanelGui;
		private readonly CrystalWindowPanelGui CrystalWindowPanelGui;
		private readonly DotWindowPanelGui DotWindowPanelGui;
		private readonly SettingsManager SettingsManager;
		private readonly CursorManager CursorManager;

		private SettingsPanelGui.IListener Listener;

		public void SetListener(SettingsPanelGui.IListener listener)
		{
			this.Listener = listener;
			// Wiring the main window here ties its events to the same moment Listener becomes
			// non-null.
			this.SettingsWindowPanelGui.SetListener(this);
		}

		public void OnUpdate(float elapse)
		{
			// All four windows are updated every frame, even hidden ones, so fades on closing
			// windows still finish.
			this.SettingsWindowPanelGui		.OnUpdate(elapse);
			this.LanguageWindowPanelGui		.OnUpdate(elapse);
			this.CrystalWindowPanelGui		.OnUpdate(elapse);
			this.DotWindowPanelGui			.OnUpdate(elapse);
		}

		public void SetVisible(bool visible)
		{
			// Only the main window is toggled; a picker left open keeps its own visibility.
			this.SettingsWindowPanelGui.SetVisible(visible);
		}

		public void RefreshAll()
		{
			this.RefreshSelectedLanguage();
			this.RefreshSliderPosition();
			this.RefreshSelectedCrystal();
			this.RefreshSelectedDot();
			this.RefreshButtonState();
			this.RefreshTheme();
		}

		/// <summary>
		/// The main window's dot display is refreshed again here, so its dot preview follows a
		/// theme change as well as a dot change.
		/// </summary>
		public void RefreshTheme()
		{
			this.DotWindowPanelGui.RefreshTheme();
			this.SettingsWindowPanelGui.RefreshTheme();
			this.SettingsWindowPanelGui.RefreshSelectedDot();
		}

		public void RefreshSelectedLanguage()
		{
			this.SettingsWindowPanelGui.RefreshSelectedLanguage();
			this.LanguageWindowPanelGui.RefreshSelectedLanguage();
		}
		
		public void RefreshSelectedCrystal()
		{
			this.SettingsWindowPanelGui.RefreshSelectedCrystal();
			this.CrystalWindowPanelGui.RefreshSelectedCrystal();
		}
		
		public void RefreshSelectedDot()
		{
			this.SettingsWindowPanelGui.RefreshSelectedDot();
			this.DotWindowPanelGui.RefreshSelectedDot();
		}

		public void RefreshSliderPosition()
		{
			this.SettingsWindowPanelGui.RefreshSliderPosition();
		}

		public void RefreshButtonState()
		{
			this.SettingsWindowPanelGui.RefreshButtonState(this.SettingsManager, this.CursorManager);
		}

		public void OnSelectLanguage(string languageId)
		{
			// Picking a language returns to the main window at once, unlike the crystal and dot
			// pickers, which wait for their OK click.
			this.LanguageWindowPanelGui.SetVisible(false);
			this.SettingsWindowPanelGui.SetVisible(true);
			this.Listener.OnSelectLanguage(languageId);
		}

		public void OnSettingsOkButtonClick()
		{
			this.Listener.OnSettingsOkButtonClick();
		}

		public void OnSettingsSetSoundVolume(float volume)
		{
			this.Listener.OnSettingsSetSoundVolume(volume);
		}

		public void OnSettingsSetMusicVolume(float volume)
		{
			this.Listener.OnSettingsSetMusicVolume(volume);
		}

		public void OnChangeFullscreen(bool fullscreen)
		{
			this.Listener.OnChangeFullscreen(fullscreen);
		}

		public void OnChangeCustomCursor(bool customCursor)
		{
			this.Listener.OnChangeCustomCursor(customCursor);
		}

		public void OnChangeDarkTheme(bool darkTheme)
		{
			this.Listener.OnChangeDarkTheme(darkTheme);
			// The theme refresh runs after the listener has handled the change, so the windows
			// redraw after the new theme setting is applied.
			this.RefreshTheme();
		}

		public void OnSettingsDifficultyButtonClick()
		{
			this.Listener.OnSettingsDifficultyButtonClick();
		}

		public void OnSettingsInstructionButtonClick()
		{
			this.Listener.OnSettingsInstructionButtonClick();
		}

		public void OnSettingsSkipButtonClick()
		{
			this.Listener.OnSettingsSkipButtonClick();
		}

		public void OnSettingsMainMenuButtonClick()
		{
			this.Listener.OnSettingsMainMenuButtonClick();
		}

		public void OnSettingsBackButtonClick()
		{
			this.Listener.OnSettingsBackButtonClick();
		}

		/// <summary>
		/// Hides the main window and opens the language picker; choosing a language brings the main
		/// window back.
		/// </summary>
		public void OnLanguageButtonClick()
		{
			this.SettingsWindowPanelGui.SetVisible(false);
			this.LanguageWindowPanelGui.SetVisible(true);
		}

		public void OnCrystallButtonClick()
		{
			this.SettingsWindowPanelGui.SetVisible(false);
			this.CrystalWindowPanelGui.SetVisible(true);
		}

		public void OnDotButtonClick()
		{
			this.SettingsWindowPanelGui.SetVisible(false);
			this.DotWindowPanelGui.SetVisible(true);
		}

		public void OnSelectCrystal(Index1<CrystalSet> crystalIndex)
		{ 
			// The index is stored in SettingsManager before notifying and refreshing, so both the
			// listener and the refreshed windows see the new choice.
			this.SettingsManager.CurrentCrystalIndex = crystalIndex;
			this.Listener.OnSelectCrystal(crystalIndex);
			this.RefreshSelectedCrystal();
		}

		public void OnCrystalWindowOkClick()
		{
			// Closing the crystal picker brings the main window back; the selection was already
			// saved when it was made.
			this.SettingsWindowPanelGui.SetVisible(true);
			this.CrystalWindowPanelGui.SetVisible(false);
		}

		public void OnSelectDot(Index1<DotSet> dotIndex)
		{
			// Same order as for crystals: store the index, notify the listener, then refresh both
			// dot displays.
			this.SettingsManager.CurrentDotIndex = dotIndex;
			this.Listener.OnSelectDot(dotIndex);
			this.RefreshSelectedDot();
		}

		public void OnDotWindowOkClick()
		{
			// Closing the dot picker brings the main window back; the selection was already saved
			// when it was made.
			this.SettingsWindowPanelGui.SetVisible(true);
			this.DotWindowPanelGui.SetVisible(false);
		}
	}
}
