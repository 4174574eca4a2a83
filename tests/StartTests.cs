/*
 * Drives one first launch through the harness frame by frame. The splash scene gives way to the
 * main menu with its name request. A whitespace name is rejected and a real one accepted. The test
 * then checks the saved profile, the main panel and the greeting. Each check waits on frames or a
 * condition first, because the UI changes over several frames.
 */
using System.IO;
using DataBaseLib;
using GameLogic;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        private const string NameRequest = "Canvas/ProfilePanelGui/NameRequestPanel";

        [Fact]
        public void FirstRunAsksForANameThenCreatesTheProfileAndShowsTheMainPanel()
        {
            using var game = new GameHarness();
            // the splash screen stays for its 2 s (60 frames) before the bundles load and the main menu opens
            game.Frames(55);
            // Checking after 55 frames stays a few frames short of the splash length, so the scene
            // has not switched yet.
            Assert.Equal("splashScreenState", game.Scene);
            Assert.NotNull(game.Find("SplashScreenQuad"));
            // the name request pre-fills a default name a few frames after it opens
            game.RunUntil(() => game.Find(NameRequest + "/NameInputField")?.GetComponent<InputField>().text.Length > 0);
            Assert.Equal("mainMenuState", game.Scene);

            // Three spaces count as no name: the OK click reports false and the request panel
            // stays open for the next input.
            game.Type(NameRequest + "/NameInputField", "   ");
            game.Frames(2);
            Assert.False(game.Click(NameRequest + "/NameOkButton"));

            game.Type(NameRequest + "/NameInputField", "Alice");
            game.Frames(2);
            Assert.True(game.Click(NameRequest + "/NameOkButton"));
            game.RunUntil(() => game.Find(NameRequest) == null);

            Assert.Contains("\"playerName\":\"Alice\"", File.ReadAllText(Path.Combine(game.DataPath, "ProfileRecord_0.txt")));
            Assert.NotNull(game.Find("Canvas/MainPanelGui/PlayButton"));
            // The expected text comes from the same localized template, with {name} replaced by
            // the typed name.
            var greeting = MainMono.GetDataBase().GetLocalizedText(LocalizedTextType.Level_Greeting).Replace("{name}", "Alice");
            Assert.Equal(greeting, game.Text("Canvas/GreetingPanel/GreetingText"));
        }
    }
}
