// Starts the game from MainMono through the stand-in's frame loop with a fresh data folder and drives it as a player would.
using System;
using System.IO;
using System.Reflection;
using GameLogic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class GameHarness : IDisposable
    {
        public readonly string DataPath;
        private readonly bool OwnsData;

        // dataPath: the persistentDataPath (a fresh temp folder, removed on Dispose, when null).
        public GameHarness(string dataPath = null, bool android = false)
        {
            OwnsData = dataPath == null;
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "travelmosaics-" + Guid.NewGuid().ToString("N"));
            MainMono._stateMachine = null;
            PlatformHelper.FakeMobile = false;
            PlatformHelper.Ios = false;
            PlatformHelper.Android = android;
            CursorManager.EventSystemSingleton = new EventSystemSingleton();
            SetStatic(typeof(MainMenuController), "_firstTimeShow", true);
            SetStatic(typeof(LevelArrowPanelGui), "_lockVisible", false);
            Host.Reset(DataPath);
            new GameObject("MainMono").AddComponent<MainMono>().StartGame = true;
        }

        // As above, with assetsPath (e.g. a copy of the build's Assets/) as Application.dataPath.
        public GameHarness(string dataPath, string assetsPath) : this(dataPath)
        {
            Host.Reset(DataPath, assetsPath);
            new GameObject("MainMono").AddComponent<MainMono>().StartGame = true;
        }

        public string Scene => SceneManager.GetActiveScene().name;

        public void Frames(int count) => Host.Run(count);

        // Runs frames until the condition holds; fails with the logged errors after maxFrames.
        public void RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (var i = 0; i < maxFrames && Host.IsRunning && !condition(); i++)
            {
                Host.Step();
            }
            Assert.True(condition(), "Not reached. Errors:\n" + string.Join("\n", Host.Errors));
        }

        // The active object at PATH (Root/Child/...), or null.
        public GameObject Find(string path) => Host.Find(path);

        public string Text(string path) => Find(path).GetComponent<Text>().text;

        // Clicks a UI button and runs a frame; false if it is not interactable.
        public bool Click(string path)
        {
            var clicked = Host.Click(path);
            Host.Step();
            return clicked;
        }

        // Types into an InputField, ends the edit and runs a frame.
        public void Type(string path, string text)
        {
            Host.EndEdit(path, text);
            Host.Step();
        }

        // Ends this run and starts the game again on the same data folder, as a second run of the player.
        public GameHarness Restart()
        {
            Host.Quit();
            return new GameHarness(DataPath);
        }

        public void Dispose()
        {
            Host.Quit();
            if (OwnsData && Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        private static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
        }
    }
}
