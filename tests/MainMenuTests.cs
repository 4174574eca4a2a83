/*
 * Checks the main menu as a player meets it: profiles, settings, language, difficulty, help pages
 * and quitting. Most tests drive it by clicks through the harness and read the result back from UI
 * text, from the state machine's managers or from files in the data folder. Tests of what is kept
 * call Restart, which quits and starts the game again on the same data folder, then wait for the
 * greeting before reading. Data goes through MainMono on each use, so after Restart it refers to
 * the second run. The last test works on the profile manager directly to check the name and slot
 * rules.
 */
using System;
using System.IO;
using System.Linq;
using DataBaseLib;
using GameLogic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MainMenuTests
    {
        /// <summary>
        /// The same name request path the harness waits on.
        /// </summary>
        private const string NameRequest = GameHarness.NameRequest;
        private const string Profiles = "Canvas/ProfilePanelGui/MainProfilePanel";
        private const string Greeting = "Canvas/GreetingPanel/GreetingText";
        private const string Settings = "Canvas/SettingsPanelGui/SettingsWindowPanelGui";
        private const string Help = "Canvas/HelpPanelGui/InfoPanel";
        private const string Difficulty = "Canvas/DifficultyPanelGui";
        private const string Dialogue = "Canvas/DialoguePanelPref(Clone)/MainPanel";

        /// <summary>
        /// Looked up on each use, so after Restart it reads the second run's managers.
        /// </summary>
        private static StateMachineData Data => MainMono._stateMachine.StateMachineData;

        private static string Localized(LocalizedTextType type) => MainMono.GetDataBase().GetLocalizedText(type);

        /// <summary>
        /// A non-empty greeting is taken as the sign that the menu is ready after a start or a
        /// Restart.
        /// </summary>
        private static void WaitForMenu(GameHarness game)
        {
            game.RunUntil(() => game.Find(Greeting)?.GetComponent<Text>().text.Length > 0);
        }

        /// <summary>
        /// panel is any path that appears once the click takes effect, often an OK button inside
        /// the window rather than the window itself.
        /// </summary>
        private static void Open(GameHarness game, string button, string panel)
        {
            Assert.True(game.Click(button));
            game.RunUntil(() => game.Find(panel) != null);
        }

        /// <summary>
        /// Reads the five profile button captions in slot order; a missing button gives null, so
        /// free slots show up as trailing nulls.
        /// </summary>
        private static string[] ProfileNames(GameHarness game)
        {
            return Enumerable.Range(0, 5).Select(i => game.Find(Profiles + "/ProfileButton_" + i + "/Text")?.GetComponent<Text>().text).ToArray();
        }

        [Fact]
        public void ProfilesAreCreatedSelectedRemovedAndKeptForTheNextRun()
        {
            using var game = new GameHarness();
            game.WaitForNameRequest();
            // On the first run the name request has no working close button, so a name must be
            // given.
            Assert.False(game.Click(NameRequest + "/NameCloseButton"));
            game.EnterName("Alice");
            foreach (var name in new[] { "Bob", "Carol" })
            {
                Open(game, "Canvas/MainPanelGui/ProfileButton", Profiles);
                Open(game, Profiles + "/CreateButton", NameRequest);
                game.WaitForNameRequest();
                // Typing an existing name keeps the request open and shows the name-exists error.
                game.Type(NameRequest + "/NameInputField", "Alice");
                Assert.False(game.Click(NameRequest + "/NameOkButton"));
                Assert.Equal(Localized(LocalizedTextType.nameErrorExist), game.Text(NameRequest + "/ErrorFrame/ErrorText"));
                game.EnterName(name);
            }
            // Each new profile becomes the current one, so the last one made, Carol, is greeted.
            Assert.Equal("Welcome, Carol!", game.Text(Greeting));

            Open(game, "Canvas/MainPanelGui/ProfileButton", Profiles);
            Assert.Equal(new[] { "Alice", "Bob", "Carol", null, null }, ProfileNames(game));
            // Choosing slot 0 makes Alice current at once, in the frame Click runs.
            Assert.True(game.Click(Profiles + "/ProfileButton_0"));
            Assert.Equal("Welcome, Alice!", game.Text(Greeting));
            Open(game, Profiles + "/RemoveButton", Dialogue);
            Assert.Equal(Localized(LocalizedTextType.WarningRemoveProfileMessage), game.Text(Dialogue + "/Caption"));
            // Removing Alice shifts Bob and Carol down one slot.
            Assert.True(game.Click(Dialogue + "/OkButton"));
            Assert.Equal(new[] { "Bob", "Carol", null, null, null }, ProfileNames(game));
            Assert.True(game.Click(Profiles + "/OkButton"));

            // The second run greets Bob, now in slot 0, and keeps the two names left.
            using var again = game.Restart();
            WaitForMenu(again);
            Assert.Equal("Welcome, Bob!", again.Text(Greeting));
            Open(again, "Canvas/MainPanelGui/ProfileButton", Profiles);
            Assert.Equal(new[] { "Bob", "Carol", null, null, null }, ProfileNames(again));
        }

        /// <summary>
        /// Drag is simulated from pointer events: BeginDrag at x 720, the pointer moved by dx, two
        /// frames for the slider to follow, then EndDrag.
        /// </summary>
        private static void Drag(GameHarness game, string slider, float dx)
        {
            Host.SetMousePosition(720, 400);
            Host.Trigger(Settings + "/" + slider + "/Button", EventTriggerType.BeginDrag);
            Host.SetMousePosition(720 + dx, 400);
            game.Frames(2);
            Host.Trigger(Settings + "/" + slider + "/Button", EventTriggerType.EndDrag);
        }

        /// <summary>
        /// Opens a picker window from a settings button, picks choice and confirms it, then waits
        /// until the settings window's OK is back.
        /// </summary>
        private static void Choose(GameHarness game, string button, string window, string choice)
        {
            Open(game, Settings + "/" + button, "Canvas/SettingsPanelGui/" + window + "/OkButton");
            Assert.True(game.Click("Canvas/SettingsPanelGui/" + window + "/" + choice));
            Assert.True(game.Click("Canvas/SettingsPanelGui/" + window + "/OkButton"));
            game.RunUntil(() => game.Find(Settings + "/OkButton") != null);
        }

        [Fact]
        public void SettingsAreSavedAndReadBackOnTheNextRun()
        {
            using var game = GameHarness.NewPlayer();
            Open(game, "Canvas/MainPanelGui/SettingsButton", Settings + "/OkButton");
            // The test below expects +180 to leave sound between 0.6 and 0.9 and -180 to leave
            // music between 0.1 and 0.4.
            Drag(game, "SoundSlider", 180);
            Drag(game, "MusicSlider", -180);
            Assert.True(game.Click(Settings + "/FullscreenCheckbox"));
            // The fullscreen checkbox sets Screen.fullScreen within the frame of the click.
            Assert.True(Screen.fullScreen);
            Assert.True(game.Click(Settings + "/CustomCursorCheckbox"));
            // Turning on the custom cursor creates the cursor canvas.
            Assert.NotNull(game.Find("CursorCanvas(Clone)/Cursor"));
            Assert.True(game.Click(Settings + "/DarkThemeCheckbox"));
            // CrystalButton3 and DotButton2 are read back below as indices 2 and 1, one below the
            // number in each button's name.
            Choose(game, "CrystalButton", "CrystalWindowPanelGui", "CrystalButton3");
            Choose(game, "DotButton", "DotWindowPanelGui", "DotButton2");
            var sound = Data.SettingsManager.SoundVolume.Value;
            var music = Data.SettingsManager.MusicVolume.Value;
            Assert.InRange(sound, 0.6f, 0.9f);
            Assert.InRange(music, 0.1f, 0.4f);
            // The instruction help opens from the settings and returns to the settings window on
            // OK.
            Open(game, Settings + "/InstructionButton", Help + "/Page_1");
            Assert.True(game.Click(Help + "/OkButton"));
            game.RunUntil(() => game.Find(Settings + "/OkButton") != null);

            using var again = game.Restart();
            WaitForMenu(again);
            var read = Data.SettingsManager;
            // The second run must read back the same volumes, cursor, theme, crystal and dot
            // choices; fullscreen is not part of this check.
            Assert.Equal((sound, music, true, true, 2, 1), (read.SoundVolume.Value, read.MusicVolume.Value, read.UseCustomCursor.Value, read.DarkTheme.Value, read.CrystalIndexValue.Value, read.DotIndexValue.Value));
            // The custom cursor is created again at start from the saved setting.
            Assert.NotNull(again.Find("CursorCanvas(Clone)/Cursor"));
        }

        /// <summary>
        /// index is the position of the language button among the clones in the list; the test
        /// below uses 1 for French and 0 for English.
        /// </summary>
        private static void SwitchLanguage(GameHarness game, int index)
        {
            const string window = "Canvas/SettingsPanelGui/LanguageWindowPanelGui";
            Open(game, "Canvas/MainPanelGui/SettingsButton", Settings + "/LanguageButton");
            Open(game, Settings + "/LanguageButton", window + "/OkButton");
            Assert.True(game.Click(window + "/ScrollArea/ScrollPanel/LanguageButtonGui(Clone)#" + index));
            Assert.True(game.Click(window + "/OkButton"));
            game.RunUntil(() => game.Find(Settings + "/OkButton") != null);
        }

        [Fact]
        public void LanguageSwitchesToFrenchAndBackAndIsKept()
        {
            using var game = GameHarness.NewPlayer();
            SwitchLanguage(game, 1);
            // French applies at once to the settings caption, to the greeting, which has a space
            // before the exclamation mark, and to number grouping.
            Assert.Equal("Réglages", game.Text(Settings + "/CaptionFrame/Caption"));
            Assert.Equal("Bienvenue, Alice !", game.Text(Greeting));
            Assert.Equal("1 234 567", Data.GetLocalizedNumber(1234567));

            using var again = game.Restart();
            WaitForMenu(again);
            // The language is kept across the restart.
            Assert.Equal("Bienvenue, Alice !", again.Text(Greeting));
            SwitchLanguage(again, 0);
            Assert.Equal("Settings", again.Text(Settings + "/CaptionFrame/Caption"));
            Assert.Equal("1,234,567", Data.GetLocalizedNumber(1234567));
            // The chosen language is written to LanguageId.txt in the data folder as its id, en
            // for English.
            Assert.Equal("en", File.ReadAllText(Path.Combine(again.DataPath, "LanguageId.txt")));
        }

        [Fact]
        public void PlayWithoutDifficultyAsksForItThenGoesToTheLevelMenu()
        {
            using var game = GameHarness.NewPlayer();
            // A new player has no difficulty yet, so Play opens the difficulty panel before the
            // level menu.
            Open(game, "Canvas/MainPanelGui/PlayButton", Difficulty + "/OkButton");
            Assert.True(game.Click(Difficulty + "/EasyButton"));
            Assert.True(game.Click(Difficulty + "/OkButton"));
            game.RunUntil(() => game.Scene == "levelMenuState");
            // The choice is saved in the record of profile slot 0, where Easy is expected as
            // gameplayMode 3.
            Assert.Contains("\"gameplayMode\":3", File.ReadAllText(Path.Combine(game.DataPath, "ProfileRecord_0.txt")));
        }

        [Fact]
        public void HelpTurnsItsNinePagesByArrowsAndDotsAndOkReturnsToTheGreeting()
        {
            using var game = GameHarness.NewPlayer();
            var logo = game.Find("Canvas/LogoPersPanelGui").GetComponent<CanvasGroup>();
            var greeting = game.Find("Canvas/GreetingPanel").GetComponent<CanvasGroup>();
            // Logo and greeting must be fully shown first, so their fade to 0 after Help can be
            // seen.
            game.RunUntil(() => logo.alpha == 1 && greeting.alpha == 1);
            Open(game, "Canvas/MainPanelGui/HelpButton", Help + "/Page_1");
            game.RunUntil(() => logo.alpha == 0 && greeting.alpha == 0);
            Assert.True(game.Click("Canvas/HelpPanelGui/RightPanel/RightButton"));
            game.RunUntil(() => game.Find(Help + "/Page_2") != null && game.Find(Help + "/Page_1") == null);
            Assert.True(game.Click(Help + "/PageDot_9"));
            game.RunUntil(() => game.Find(Help + "/Page_9") != null && game.Find(Help + "/Page_2") == null);
            // The result of pressing right on the last page is not checked; only the page shown
            // after left is asserted.
            game.Click("Canvas/HelpPanelGui/RightPanel/RightButton");
            game.Click("Canvas/HelpPanelGui/LeftPanel/LeftButton");
            game.RunUntil(() => game.Find(Help + "/Page_8") != null && game.Find(Help + "/Page_9") == null);
            Assert.True(game.Click(Help + "/OkButton"));
            game.RunUntil(() => game.Find(Help) == null && logo.alpha == 1 && greeting.alpha == 1);
        }

        [Fact]
        public void CloseAsksToConfirmCancelStaysAndOkQuits()
        {
            using var game = GameHarness.NewPlayer();
            Open(game, "Canvas/MainTopRightPanelGui/CloseButton", Dialogue);
            Assert.Equal(Localized(LocalizedTextType.WarningExitMessage), game.Text(Dialogue + "/Caption"));
            // Cancel closes the dialog within the one frame Click runs, and the game keeps
            // running.
            Assert.True(game.Click(Dialogue + "/CancelButton"));
            Assert.Null(game.Find(Dialogue));
            Assert.True(Host.IsRunning);
            Open(game, "Canvas/MainTopRightPanelGui/CloseButton", Dialogue);
            Assert.True(game.Click(Dialogue + "/OkButton"));
            // OK ends the game within the frame of the click.
            Assert.False(Host.IsRunning);
        }

        [Fact]
        public void NameCheckMindsLetterCaseFiveSlotsAreTheMostAndRemovalMovesLaterSlotsDown()
        {
            using var game = new GameHarness();
            // The name request only marks that the game has started; the profiles below are made
            // through the profile manager, not the UI.
            game.WaitForNameRequest();
            var profiles = Data.ProfileManager;
            foreach (var name in new[] { "Ann", "Ben", "Cid", "Dan", "Eve" })
            {
                Assert.Equal(ProfilePanelGui.CreateProfileResult.Ok, profiles.CheckPlayerName(name));
                profiles.Create(name);
            }
            // ben passes the check although Ben exists, so names differ by case; creation is
            // refused instead because all five slots are used.
            Assert.Equal(ProfilePanelGui.CreateProfileResult.Ok, profiles.CheckPlayerName("ben"));
            Assert.False(profiles.EnableCreate());

            // Removing the current profile at index 1, Ben, moves later slots down and sets the
            // current index to 0.
            Data.SettingsManager.CurrentProfileIndex = new Index1<ProfileSet>(1);
            profiles.Remove(new Index1<ProfileSet>(1));
            Assert.Equal(new[] { "Ann", "Cid", "Dan", "Eve", null }, profiles.ProfileRecord.Select(r => r.IsDef() ? r.Profile.PlayerName : null));
            Assert.Equal(0, Data.SettingsManager.CurrentProfileIndex.Value);
            Assert.True(profiles.EnableCreate());

            // With current index 2 (Dan), removing index 0 moves Dan to 1, and the current index
            // follows him.
            Data.SettingsManager.CurrentProfileIndex = new Index1<ProfileSet>(2);
            profiles.Remove(new Index1<ProfileSet>(0));
            Assert.Equal(new[] { "Cid", "Dan", "Eve", null, null }, profiles.ProfileRecord.Select(r => r.IsDef() ? r.Profile.PlayerName : null));
            Assert.Equal(1, Data.SettingsManager.CurrentProfileIndex.Value);
        }
    }
}
