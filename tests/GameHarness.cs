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
    /// <summary>
    /// Dispose quits the run and deletes the data folder only if this harness created it.
    /// </summary>
    public sealed class GameHarness : IDisposable
    {
        public const string NameRequest = "Canvas/ProfilePanelGui/NameRequestPanel";

        public readonly string DataPath;
        private readonly bool OwnsData;

        // dataPath: the persistentDataPath (a fresh temp folder, removed on Dispose, when null).
        public GameHarness(string dataPath = null, bool android = false)
        {
            // A folder passed in (as Restart does) is never deleted by this harness.
            OwnsData = dataPath == null;
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "travelmosaics-" + Guid.NewGuid().ToString("N"));
            // The state machine is static, so it is cleared to keep the new MainMono from seeing
            // the previous test's machine.
            MainMono._stateMachine = null;
            // The platform flags are static, so they are set for every game to keep an earlier
            // Android run from leaking in.
            PlatformHelper.FakeMobile = false;
            PlatformHelper.Ios = false;
            PlatformHelper.Android = android;
            CursorManager.EventSystemSingleton = new EventSystemSingleton();
            // These statics keep their values across runs in one process, so they are set back to
            // their first-run values by reflection.
            SetStatic(typeof(MainMenuController), "_firstTimeShow", true);
            SetStatic(typeof(LevelArrowPanelGui), "_lockVisible", false);
            // The world is reset before MainMono is created, so the new object lives in the fresh
            // world.
            Host.Reset(DataPath);
            new GameObject("MainMono").AddComponent<MainMono>().StartGame = true;
        }

        // As above, with assetsPath (e.g. a copy of the build's Assets/) as Application.dataPath.
        public GameHarness(string dataPath, string assetsPath) : this(dataPath)
        {
            // Host is reset again, now with assetsPath, so the game runs on those assets.
            StartOn(assetsPath);
        }

        // A new player who gives NAME at the first run and is on the main menu.
        public static GameHarness NewPlayer(string name = "Alice", bool android = false, string assetsPath = null)
        {
            // The data folder is always a fresh one here.
            var game = assetsPath == null ? new GameHarness(null, android) : new GameHarness(null, assetsPath);
            game.EnterName(name);
            return game;
        }

        // Starts the game again on this data folder with assetsPath as Application.dataPath.
        public void StartOn(string assetsPath)
        {
            Host.Reset(DataPath, assetsPath);
            new GameObject("MainMono").AddComponent<MainMono>().StartGame = true;
        }

        // Copies the build's Assets/ to target (for a test that changes a file there); returns target.
        public static string CopyAssets(string target)
        {
            var source = Path.Combine(AppContext.BaseDirectory, "Assets");
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(target, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                // File.Copy throws if the file already exists, so target must be a new folder.
                File.Copy(file, copy);
            }
            return target;
        }

        // The game's data loaded as the game loads it, on a fresh data folder, without the frame loop.
        public static StateMachineData LoadData()
        {
            Host.Reset(Path.Combine(Path.GetTempPath(), "ruletests-" + Guid.NewGuid().ToString("N")));
            var data = new StateMachineData();
            data.AssetBundleManager.Init();
            // At most 100 frames, so a stuck load cannot hang the test; callers check Inited
            // afterwards.
            for (int frame = 0; frame < 100 && data.AssetBundleManager.InProcess; frame++)
            {
                Host.Step();
                data.AssetBundleManager.OnUpdate();
            }
            data.InitData();
            return data;
        }

        public string Scene => SceneManager.GetActiveScene().name;

        public void Frames(int count) => Host.Run(count);

        // Runs frames until the condition holds; fails with the logged errors after maxFrames.
        public void RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            // The loop also stops once the game has quit, and the condition is checked once more
            // for the assert.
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
            // The frame after the click lets the click's effects show.
            Host.Step();
            return clicked;
        }

        // Types into an InputField, ends the edit and runs a frame.
        public void Type(string path, string text)
        {
            Host.EndEdit(path, text);
            Host.Step();
        }

        // Waits until the name request shows its default name (filled a few frames after it opens).
        public void WaitForNameRequest()
        {
            // Before the panel exists, ?. gives null, and null > 0 is false, so the wait
            // continues.
            RunUntil(() => Find(NameRequest + "/NameInputField")?.GetComponent<InputField>().text.Length > 0);
        }

        // Gives NAME in the name request and waits until it closes.
        public void EnterName(string name)
        {
            WaitForNameRequest();
            Type(NameRequest + "/NameInputField", name);
            // Click returns false if the button is not interactable.
            Assert.True(Click(NameRequest + "/NameOkButton"));
            RunUntil(() => Find(NameRequest) == null);
        }

        // From the main menu: Play, the DIFFICULTY button of the difficulty panel and OK, to the level menu.
        public void Play(string difficulty = "NormalButton")
        {
            RunUntil(() => Find("Canvas/MainPanelGui/PlayButton") != null);
            Assert.True(Click("Canvas/MainPanelGui/PlayButton"));
            RunUntil(() => Find("Canvas/DifficultyPanelGui/OkButton") != null);
            // These two clicks are not asserted, so a missing difficulty button fails later, at
            // the wait for the level menu.
            Click("Canvas/DifficultyPanelGui/" + difficulty);
            Click("Canvas/DifficultyPanelGui/OkButton");
            RunUntil(() => Scene == "levelMenuState");
        }

        // A new player with sublevels 1-7 of levels 1..level completed (three stars) opens the puzzle, sublevel 8 of level.
        public static GameHarness OpenPuzzle(int level)
        {
            var game = NewPlayer();
            var profileManager = MainMono._stateMachine.StateMachineData.ProfileManager;
            profileManager.SetGameplayMode(GameplayMode.Normal);
            // Levels 1 to level get their main and bonus sublevels (1 to 7) done; the puzzle is
            // sublevel 8.
            for (var l = 1; l <= level; l++)
            {
                for (var sub = 1; sub <= 7; sub++)
                {
                    var number = new LevelNumber(new Index1<LevelSet>(l), new Index1<SublevelSet>(sub));
                    profileManager.CompleteSublevel(number, 3);
                    profileManager.SyncSublevel(number);
                }
            }
            profileManager.CurrentProfile.AchievementListLogic.ForEach(profileManager.SyncAchievementVisual);
            profileManager.SetCurrentLevelIndex(new Index1<LevelSet>(level));
            game.Click("Canvas/MainPanelGui/PlayButton");
            game.RunUntil(() => game.Scene == "levelMenuState");
            // the menu shows the puzzle box unlocking
            var box = "Canvas/LevelBoxContainerGui/Container/LevelBoxGui(Clone)";
            game.RunUntil(() => game.Find(box + "/IconPuzzleCurrent") != null);
            game.Frames(30);
            // Boxes are created from 8 down to 1, so #0 is the puzzle box.
            Assert.True(game.Click(box + "#0"));
            game.RunUntil(() => game.Scene == "puzzleState");
            game.Frames(30);
            return game;
        }

        // The open puzzle's controller and its Progress (private fields of the state).
        public static object PuzzleController => Field(Field(MainMono._stateMachine, "State"), "PuzzleController");

        public static T PuzzleProgress<T>() => (T)Field(PuzzleController, "Progress");

        // The value of an instance field of target or of a base type, public or not.
        public static object Field(object target, string name)
        {
            // DeclaredOnly looks at one type at a time, so the walk up the chain also finds
            // private fields declared on base types.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f.GetValue(target);
                }
            }
            // This is thrown when no type in the chain declares the field.
            throw new MissingFieldException(name);
        }

        // Ends this run and starts the game again on the same data folder, as a second run of the player.
        public GameHarness Restart()
        {
            // The new harness is given DataPath and so does not own it; only the original harness
            // deletes the folder.
            Host.Quit();
            return new GameHarness(DataPath);
        }

        public void Dispose()
        {
            Host.Quit();
            // The folder may never have been written.
            if (OwnsData && Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        private static void SetStatic(Type type, string field, object value)
        {
            // SetValue gets null because the field is static; a renamed field makes GetField
            // return null and this line throw.
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
        }
    }
}
