/*
 * Runs the main menu by answering button events from the menu panels and switching which panels
 * are visible. MainMenuState builds it from panels it has already found. It then forwards state
 * entry, per-frame updates and localization refreshes to it, and the panels call back in through
 * their listener interfaces. Profile, settings and gameplay data are read and written through
 * StateMachineData, and leaving the menu for the store, the level menu or a dialogue goes through
 * IStateMachine. Two flags remember whether difficulty or help was opened from settings, and
 * NeedClosePanel, written on each OnEnter, decides whether returning to the main panel re-shows
 * the top-right panel.
 */
using System.Collections.Generic;
using System.Linq;
using Utils;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// One instance serves as the listener for every menu panel, so all callbacks act on the same
    /// visibility state and the same return-path flags.
    /// </summary>
    public class MainMenuController : MainPanelGui.IListener, MainTopRightPanelGui.IListener, HelpPanelGui.IListener, SettingsPanelGui.IListener, ProfilePanelGui.IListener, DifficultyPanelGui.IListener, UiMenuLayoutGui.IListener, UiMoreGamesGui.IListener
    {
        private readonly SceneHierarchy SceneHierarchy;
        private readonly GreetingPanel GreetingPanel;

        private readonly MainPanelGui MainPanelGui;
        private readonly MainTopRightPanelGui MainTopRightPanelGui;
        private readonly ZtmlPanelGui ZtmlPanelGui;
        private readonly HelpPanelGui HelpPanelGui;
        private readonly SettingsPanelGui SettingsPanelGui;
        private readonly DifficultyPanelGui DifficultyPanelGui;
        private readonly ProfilePanelGui ProfilePanelGui;
        private readonly StateMachineData StateMachineData;
        private readonly IStateMachine StateMachine;
        private readonly LogoPersPanelGui LogoPersPanelGui;
        private readonly UiMenuLayoutGui UiMenuLayoutGui;
        private readonly UiMoreGamesGui UiMoreGamesGui;

        /// <summary>
        /// Set by OnSettingsDifficultyButtonClick and cleared by OnPlayButtonClick;
        /// OnDifficultyWindowClose reads it to choose between reopening settings and entering the
        /// level menu.
        /// </summary>
        private bool OpenDifficultyFromSettings;
        /// <summary>
        /// Set by OnSettingsInstructionButtonClick and cleared by OnHelpButtonClick;
        /// OnHelpOkButtonClick reads it to choose between returning to settings and restoring the
        /// main panel.
        /// </summary>
        private bool OpenHelpFromSettings;

        public MainMenuController(MainPanelGui mainPanelGui, GreetingPanel greetingPanel, MainTopRightPanelGui mainTopRightPanelGui, ZtmlPanelGui ztmlPanelGui, HelpPanelGui helpPanelGui, SettingsPanelGui settingsPanelGui, DifficultyPanelGui difficultyPanelGui, ProfilePanelGui profilePanelGui, UiMenuLayoutGui uiMenuLayoutGui, UiMoreGamesGui uiMoreGamesGui, LogoPersPanelGui logoPersPanelGui, StateMachineData stateMachineData, IStateMachine stateMachine)
        {
            GreetingPanel = greetingPanel;
            ZtmlPanelGui = ztmlPanelGui;
            MainPanelGui = mainPanelGui;
            MainTopRightPanelGui = mainTopRightPanelGui;
            HelpPanelGui = helpPanelGui;
            SettingsPanelGui = settingsPanelGui;
            DifficultyPanelGui = difficultyPanelGui;
            ProfilePanelGui = profilePanelGui;
            UiMenuLayoutGui = uiMenuLayoutGui;
            UiMoreGamesGui = uiMoreGamesGui;
            StateMachineData = stateMachineData;
            StateMachine = stateMachine;
            LogoPersPanelGui = logoPersPanelGui;

            // Runs before any panel is shown. Settings are refreshed and the more-games panel is
            // initialised, then RefreshProfile fills the profile slot buttons, greeting and
            // attention icon from the stored profiles.
            SettingsPanelGui.RefreshAll();
            SceneHierarchy = new SceneHierarchy();
            UiMoreGamesGui.Init();
            RefreshProfile();
        }

        /// <summary>
        /// This is static, so it is shared by every controller instance for the life of the
        /// process. Only ShowLogo clears it, so while OnEnter keeps taking the no-profile branch,
        /// the achievement sync and stats store run again on each entry.
        /// </summary>
        private static bool _firstTimeShow = true;

        public void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
        {
            // Both Show and ShowInstantly count as the close button being visible. The return
            // paths from help, settings and profile check this flag before calling
            // MainTopRightPanelGui.Show.
            NeedClosePanel = closeButtonAnimation == AnimationTriggerType.Show || closeButtonAnimation == AnimationTriggerType.ShowInstantly;
            if (_firstTimeShow)
            {
                StateMachineData.SyncAchievement();
                StateMachineData.PlatformController.StoreStats();
            }
            // With no current profile, the main menu is skipped and the profile panel opens in
            // create mode; ShowLogo is not reached on this path.
            if (StateMachineData.ProfileManager.CurrentProfileRecord.IsUndef())
            {
                UiMenuLayoutGui.SetVisible(false, true);
                ProfilePanelGui.CreateNewProfile();
                State = StateType.Profile;
            }
            else
            {
                RefreshSettingsButtonState();
                MainTopRightPanelGui.Play(closeButtonAnimation);
                MainPanelGui.Show();
                GreetingPanel.SetVisible(true);
                UiMenuLayoutGui.SetVisible(true, true);
                ShowLogo();
            }
        }

        public void RefreshLocalization()
        {
            GreetingPanel.RefreshLocalization();
            HelpPanelGui.RefreshLocalization();
            SettingsPanelGui.RefreshLocalization();
            DifficultyPanelGui.RefreshLocalization();
            ProfilePanelGui.RefreshLocalization();
            UiMenuLayoutGui.RefreshLocalization();
            UiMoreGamesGui.RefreshLocalization();
            CheckSymbol();
        }

        private void RefreshSettingsButtonState()
        {
            SettingsPanelGui.RefreshButtonState();
        }

        private void ShowLogo()
        {
            if (_firstTimeShow)
            {
                LogoPersPanelGui.SetVisible(true);
                LogoPersPanelGui.SetTrigger(AnimationTriggerType.Show);
                _firstTimeShow = false;
            }
            else
            {
                LogoPersPanelGui.SetVisible(true);
                LogoPersPanelGui.SetTrigger(AnimationTriggerType.ShowInstantly);
            }
        }

        /// <summary>
        /// Forwards the frame time to every panel, including hidden ones, so their button
        /// animations keep advancing.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            LogoPersPanelGui.OnUpdate(elapse);
            GreetingPanel.OnUpdate(elapse);
            MainPanelGui.OnUpdate(elapse);
            MainTopRightPanelGui.OnUpdate(elapse);
            ZtmlPanelGui.OnUpdate(elapse);
            HelpPanelGui.OnUpdate(elapse);
            SettingsPanelGui.OnUpdate(elapse);
            DifficultyPanelGui.OnUpdate(elapse);
            ProfilePanelGui.OnUpdate(elapse);
            UiMenuLayoutGui.OnUpdate(elapse);
            UiMoreGamesGui.OnUpdate(elapse);
        }

        public void RefreshAttention()
        {
            // The icon shows only when there is a defined current profile and at least one
            // upgradable bonus or buyable item. For example, a defined profile with no upgrades
            // but one item to buy gives true, and an undefined profile gives false whatever the
            // shop holds.
            bool attentionVisible = StateMachineData.ProfileManager.CurrentProfileRecord.IsDef() && (StateMachineData.ProfileManager.ExistBonusToUpgrade() || StateMachineData.ProfileManager.ExistItemToBuy());
            MainPanelGui.SetAttentionVisible(attentionVisible);
        }

        private void RefreshGreeting()
        {
            if (StateMachineData.ProfileManager.CurrentProfileRecord.IsDef())
            {
                GreetingPanel.SetGreetingText(StateMachineData.ProfileManager.CurrentProfile.PlayerName);
            }
            else
            {
                GreetingPanel.HideGreetingText();
            }
        }

        /// <summary>
        /// Redraws every profile slot: a defined record shows its player name, an empty slot gets
        /// null, and the slot equal to the settings' current index is marked selected. Create
        /// follows ProfileManager.EnableCreate and OK is enabled only when the current profile is
        /// defined. It is called after each create, remove or selection, so the greeting and
        /// attention icon follow the new current profile.
        /// </summary>
        private void RefreshProfile()
        {
            foreach (Index1<ProfileSet> index in SetInfoHelper.ProfileSet)
            {
                bool selected = index == StateMachineData.SettingsManager.CurrentProfileIndex;
                ProfileRecord profileRecord = StateMachineData.ProfileManager.ProfileRecord[index];
                if (profileRecord.IsDef())
                {
                    ProfilePanelGui.MainProfilePanelGui.SetProfile(index, profileRecord.Profile.PlayerName, selected);
                }
                else
                {
                    ProfilePanelGui.MainProfilePanelGui.SetProfile(index, null, selected);
                }
            }
            ProfilePanelGui.MainProfilePanelGui.SetEnableCreateButton(StateMachineData.ProfileManager.EnableCreate());
            ProfilePanelGui.MainProfilePanelGui.SetEnableOk(StateMachineData.ProfileManager.CurrentProfileRecord.IsDef());
            RefreshSettingsButtonState();
            RefreshGreeting();
            RefreshAttention();
        }

        /// <summary>
        /// Returns the first candidate from DefaultPlayerName that no defined profile already uses
        /// as its name. For example, if the plain caption is taken but the caption plus
        /// Helper.Digit2(1) is not, the second one is returned. The throw is reached only if the
        /// candidate sequence ends without a free name.
        /// </summary>
        public string GetNewPlayerName()
        {
            foreach (string name in DefaultPlayerName())
            {
                // Empty slots are filtered out first, so Profile is read only on defined records.
                bool exist = SetInfoHelper.ProfileSet.Where(index => StateMachineData.ProfileManager.ProfileRecord[index].IsDef()).Any(index => StateMachineData.ProfileManager.ProfileRecord[index].Profile.PlayerName == name);
                if (!exist)
                {
                    return name;
                }
            }
            throw new ImpossibleHappenException();
        }

        /// <summary>
        /// A lazy sequence that yields the plain localized caption first, then the caption followed
        /// by Helper.Digit2 of each value from Helper.TraverseInteger(1). Candidates are generated
        /// only as far as GetNewPlayerName reads them.
        /// </summary>
        private IEnumerable<string> DefaultPlayerName()
        {
            yield return StateMachineData.GetLocalizedText(LocalizedTextType.CaptionNewPlayerName);
            foreach (int i in Helper.TraverseInteger(1))
            {
                yield return StateMachineData.GetLocalizedText(LocalizedTextType.CaptionNewPlayerName) + Helper.Digit2(i);
            }
            throw new ImpossibleHappenException();
        }

        /// <summary>
        /// Written by each OnEnter. Right after a profile is created it is true, because
        /// OnProfileCreateButtonClick re-enters with either Show or ShowInstantly.
        /// </summary>
        private bool NeedClosePanel;

        #region Implementation of MainPanelGui.IListener

        /// <summary>
        /// Hides the whole main menu layer and shows the profile panel over the Ztml panel;
        /// OnProfileOkButtonClick reverses these steps.
        /// </summary>
        public void OnProfileButtonClick()
        {
            LogoPersPanelGui.SetVisible(false);
            UiMenuLayoutGui.SetVisible(false, false);
            GreetingPanel.SetVisible(false);
            MainPanelGui.Hide();
            MainTopRightPanelGui.Hide();
            ZtmlPanelGui.SetVisible(true, false);
            ProfilePanelGui.SetVisible(true);
            State = StateType.Profile;
        }

        public void OnStoreButtonClick()
        {
            StateMachine.SetStoreState();
        }

        /// <summary>
        /// If no gameplay mode has been chosen, the difficulty panel opens first with the settings
        /// flag cleared, so OnDifficultyWindowClose goes on to the level menu. Otherwise the level
        /// menu opens directly.
        /// </summary>
        public void OnPlayButtonClick()
        {
            if (StateMachineData.ProfileManager.CurrentProfile.GameplayMode == GameplayMode.Undef)
            {
                ZtmlPanelGui.SetVisible(true, false);
                DifficultyPanelGui.Show(StateMachineData.ProfileManager.CurrentProfile.GameplayMode);
                OpenDifficultyFromSettings = false;
                MainPanelGui.Hide();
                GreetingPanel.SetVisible(false);
                MainTopRightPanelGui.Hide();
                UiMenuLayoutGui.SetVisible(false, false);
            }
            else
            {
                GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
            }
        }

        /// <summary>
        /// Opens help with the settings flag cleared, so its OK button restores the main panel
        /// rather than settings.
        /// </summary>
        public void OnHelpButtonClick()
        {
            LogoPersPanelGui.SetVisible(false);
            UiMenuLayoutGui.SetVisible(false, false);
            GreetingPanel.SetVisible(false);
            ZtmlPanelGui.SetVisible(true, false);
            OpenHelpFromSettings = false;
            HelpPanelGui.Show();
            MainPanelGui.Hide();
            MainTopRightPanelGui.Hide();
            State = StateType.Help;
        }

        /// <summary>
        /// OnSettingsOkButtonClick restores the same panels this method hides.
        /// </summary>
        public void OnSettingsButtonClick()
        {
            LogoPersPanelGui.SetVisible(false);
            GreetingPanel.SetVisible(false);
            ZtmlPanelGui.SetVisible(true, false);
            SettingsPanelGui.SetVisible(true);
            UiMenuLayoutGui.SetVisible(false, false);
            MainPanelGui.Hide();
            MainTopRightPanelGui.Hide();
            State = StateType.Settings;
        }

        public void OnCloseButtonClick()
        {
            // Application.Quit runs only if the dialogue is confirmed.
            StateMachine.ShowDialoguePanel(StateMachineData.GetLocalizedText(LocalizedTextType.WarningExitMessage), () => Application.Quit());
        }

        #endregion

        #region Implementation of MainTopRightPanelGui.IListener

        #endregion

        #region Implementation of HelpPanelGui.IListener

        /// <summary>
        /// Coming from settings, only help is swapped back for settings and the Ztml panel stays
        /// up. Otherwise the main menu panels are restored, and the top-right panel only when
        /// NeedClosePanel is set.
        /// </summary>
        public void OnHelpOkButtonClick()
        {
            if (OpenHelpFromSettings)
            {
                HelpPanelGui.Hide();
                SettingsPanelGui.SetVisible(true);
                UiMenuLayoutGui.SetVisible(false, false);
                State = StateType.Settings;
            }
            else
            {
                LogoPersPanelGui.SetVisible(true);
                UiMenuLayoutGui.SetVisible(true, false);
                GreetingPanel.SetVisible(true);
                ZtmlPanelGui.SetVisible(false, false);
                MainPanelGui.Show();
                if (NeedClosePanel)
                {
                    MainTopRightPanelGui.Show();
                }
                HelpPanelGui.Hide();
                State = StateType.Main;
            }
        }

        #endregion

        #region Implementation of SettingsPanelGui.IListener

        public void OnSettingsOkButtonClick()
        {
            LogoPersPanelGui.SetVisible(true);
            GreetingPanel.SetVisible(true);
            ZtmlPanelGui.SetVisible(false, false);
            SettingsPanelGui.SetVisible(false);
            UiMenuLayoutGui.SetVisible(true, false);
            MainPanelGui.Show();
            if (NeedClosePanel)
            {
                MainTopRightPanelGui.Show();
            }
            State = StateType.Main;
        }

        public void OnSettingsSetSoundVolume(float volume)
        {
            StateMachineData.SettingsManager.SoundVolume.Value = volume;
        }

        public void OnSettingsSetMusicVolume(float volume)
        {
            StateMachineData.SettingsManager.MusicVolume.Value = volume;
        }

        public void OnChangeFullscreen(bool fullscreen)
        {
            RenderHelper.RefreshResolution(fullscreen);
        }

        /// <summary>
        /// The toggle maps to Expert or Normal, so this path never passes Undef.
        /// </summary>
        public void OnChangeExpertMode(bool expertMode)
        {
            StateMachineData.ProfileManager.SetGameplayMode(expertMode ? GameplayMode.Expert : GameplayMode.Normal);
        }

        public void OnChangeCustomCursor(bool customCursor)
        {
            StateMachineData.CursorManager.UseCustomCursor = customCursor;
        }

        public void OnChangeDarkTheme(bool darkTheme)
        {
            StateMachineData.SettingsManager.DarkTheme.Value = darkTheme;
        }

        /// <summary>
        /// Setting the flag makes closing the difficulty panel reopen settings instead of starting
        /// play.
        /// </summary>
        public void OnSettingsDifficultyButtonClick()
        {
            SettingsPanelGui.SetVisible(false);
            DifficultyPanelGui.Show(StateMachineData.ProfileManager.CurrentProfile.GameplayMode);
            OpenDifficultyFromSettings = true;
        }

        /// <summary>
        /// On this path the Ztml panel stays visible from settings, and the flag makes
        /// OnHelpOkButtonClick return to settings.
        /// </summary>
        public void OnSettingsInstructionButtonClick()
        {
            SettingsPanelGui.SetVisible(false);
            ProfilePanelGui.SetVisible(false);
            HelpPanelGui.Show();
            OpenHelpFromSettings = true;
            State = StateType.Help;
        }

        public void OnSettingsSkipButtonClick()
        {
            throw new ImpossibleHappenException();
        }

        public void OnSettingsMainMenuButtonClick()
        {
            throw new ImpossibleCaseException();
        }

        public void OnSettingsBackButtonClick()
        {
            throw new ImpossibleHappenException();
        }

        #endregion

        #region Implementation of ProfilePanelGui.IListener

        public void OnProfileOkButtonClick()
        {
            LogoPersPanelGui.SetVisible(true);
            UiMenuLayoutGui.SetVisible(true, false);
            GreetingPanel.SetVisible(true);
            MainPanelGui.Show();
            if(NeedClosePanel)
            {
                MainTopRightPanelGui.Show();
            }
            ProfilePanelGui.SetVisible(false);
            ZtmlPanelGui.SetVisible(false, false);
            State = StateType.Main;
        }

        public void OnProfileRemoveButtonClick()
        {
            // Removal waits for the dialogue to be confirmed and then runs in
            // OnProfileRemoveConfirm.
            StateMachine.ShowDialoguePanel(StateMachineData.GetLocalizedText(LocalizedTextType.WarningRemoveProfileMessage), OnProfileRemoveConfirm);
        }

        private void OnProfileRemoveConfirm()
        {
            // Removes whichever slot is current in settings. RefreshProfile then redraws the
            // slots, the OK state, the greeting and the attention icon from the new data.
            StateMachineData.ProfileManager.Remove(StateMachineData.SettingsManager.CurrentProfileIndex);
            RefreshProfile();
        }

        public ProfilePanelGui.CreateProfileResult CheckPlayerName(string playerName)
        {
            return StateMachineData.ProfileManager.CheckPlayerName(playerName);
        }
        /// <summary>
        /// Creates the profile, redraws the slots and re-runs OnEnter to bring up the main menu. It
        /// passes the instant trigger when the close panel was already visible and the full Show
        /// trigger otherwise, and either value leaves NeedClosePanel true.
        /// </summary>
        void ProfilePanelGui.IListener.OnProfileCreateButtonClick(string playerName)
        {
            ZtmlPanelGui.SetVisible(false, false);
            StateMachineData.ProfileManager.Create(playerName);
            RefreshProfile();
            OnEnter(NeedClosePanel ? AnimationTriggerType.ShowInstantly : AnimationTriggerType.Show, AnimationTriggerType.Hide, AnimationTriggerType.Hide);
        }

        /// <summary>
        /// The selection is stored in settings, and RefreshProfile moves the selected mark and
        /// updates the greeting, attention icon and OK button.
        /// </summary>
        public void OnProfileProfileButtonClick(Index1<ProfileSet> index)
        {
            StateMachineData.SettingsManager.CurrentProfileIndex = index;
            RefreshProfile();
        }

        #endregion

        #region Implementation of DifficultyPanelGui.IListener

        /// <summary>
        /// The chosen mode is saved before branching, so the settings path and the play path both
        /// see it.
        /// </summary>
        public void OnDifficultyWindowClose(GameplayMode gameplayMode)
        {
            DifficultyPanelGui.SetVisible(false);
            StateMachineData.ProfileManager.SetGameplayMode(gameplayMode);
            if (OpenDifficultyFromSettings)
            {
                SettingsPanelGui.SetVisible(true);
            }
            else
            {
                GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
            }
        }

        #endregion

        #region ILanguageChanger

        /// <summary>
        /// Language switching is delegated to the state machine.
        /// </summary>
        public void OnSelectLanguage(string languageId)
        {
            StateMachine.SwitchLanguage(languageId);
        }

        #endregion

        #region ICrystalChanger

        public void OnSelectCrystal(Index1<CrystalSet> crystalIndex)
        {
        }

        #endregion

        #region IDotChanger

        public void OnSelectDot(Index1<DotSet> dotIndex)
        {
        }

        #endregion

        #region Implementation of IMoreGamesListener

        public void OnMoreGamesClick()
        {
            UiMoreGamesGui.SetVisible(true, false);
        }

        /// <summary>
        /// The url comes from the more-games panel and is handed to Application.OpenURL.
        /// </summary>
        public void OnMoreGamesButtonClick(string url)
        {
            Application.OpenURL(url);
        }

        public void OnMoreGamesHideClick()
        {
            UiMoreGamesGui.SetVisible(false, false);
        }
        #endregion

        public void CheckSymbol()
        {
        }

        private MainMenuController.StateType State;

        private enum StateType
        {
            Main,
            Profile,
            Help,
            Settings,
        }
    }
}
