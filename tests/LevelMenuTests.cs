/*
 * Drives the level menu of a new player through the harness. Each test reaches it by Play with
 * Normal difficulty. Some tests then click boxes, arrows, page dots and panels. Others change the
 * profile directly and re-enter the menu so the boxes are rebuilt from the new progress. A box is
 * found by its index among clones of the same name, and an active icon child or a star's alpha
 * shows how the box reads. A locked item is checked through the message panel its click opens,
 * whose caption is compared with the localized text. The last test checks the unlock rules on the
 * profile alone.
 */
using DataBaseLib;
using GameLogic;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests
{
    public class LevelMenuTests
    {
        /// <summary>
        /// Every box path hangs off this container, and the caption line showing the level's name
        /// sits under it too.
        /// </summary>
        private const string Boxes = "Canvas/LevelBoxContainerGui/Container";
        private const string Caption = Boxes + "/CaptionLine/CaptionText";
        private const string Message = "Canvas/MessagePanelGui(Clone)/MainPanel";
        private const string RightArrow = "Canvas/LevelArrowPanelGui/RightPanel/RightArrowButton";
        private const string Close = "Canvas/LevelTopRightPanelGui/CloseButton";

        /// <summary>
        /// Read through MainMono on each use, so it follows the state machine of the game the
        /// current test started.
        /// </summary>
        private static ProfileManager Profile => MainMono._stateMachine.StateMachineData.ProfileManager;

        private static string Localized(LocalizedTextType type) => MainMono.GetDataBase().GetLocalizedText(type);

        /// <summary>
        /// Builds the number the profile uses for a sublevel, e.g. Number(1, 8) for the puzzle of
        /// the first level.
        /// </summary>
        private static LevelNumber Number(int level, int sublevel) => new LevelNumber(new Index1<LevelSet>(level), new Index1<SublevelSet>(sublevel));

        // The boxes are created from the puzzle (8) down to 1, all under one clone name.
        private static string Box(int sublevel) => Boxes + "/LevelBoxGui(Clone)#" + (8 - sublevel);

        // The active child at PATH of sublevel box n.
        private static GameObject InBox(GameHarness game, int sublevel, string path)
        {
            // Walks down one path segment at a time; a null at any step carries through the rest
            // by ?., and an inactive result also counts as absent, so callers can test a hidden
            // icon with == null.
            var child = game.Find(Box(sublevel));
            foreach (var name in path.Split('/'))
            {
                child = child?.GetChildNullable(name);
            }
            return child != null && child.activeInHierarchy ? child : null;
        }

        private static void WaitForLevelMenu(GameHarness game)
        {
            game.RunUntil(() => game.Scene == "levelMenuState" && game.Find(Box(1)) != null);
            // The extra 60 frames after box 1 appears give the menu time to finish setting up
            // before a test clicks or reads it.
            game.Frames(60);
        }

        // A new user named Alice opens the level menu with Play, choosing Normal in the Difficulty panel.
        private static GameHarness Menu()
        {
            var game = GameHarness.NewPlayer();
            // NewPlayer has already given the name, so the game is on the main menu when Play
            // runs.
            game.Play("NormalButton");
            WaitForLevelMenu(game);
            return game;
        }

        private static void Reenter(GameHarness game)
        {
            // Kept so the wait below can tell rebuilt boxes from the old ones; without it RunUntil
            // would pass at once on the menu still shown.
            var old = game.Find(Box(1));
            // Entering the level menu state again makes it read the profile changes that tests
            // make directly.
            GameplayHelper.SetLevelMenuState(MainMono._stateMachine, Profile);
            game.RunUntil(() => game.Find(Box(1)) != null && game.Find(Box(1)) != old);
            WaitForLevelMenu(game);
        }

        private static string ClickMessage(GameHarness game, string path)
        {
            // The click result is not asserted: a locked box or arrow still reacts by opening the
            // message.
            game.Click(path);
            game.RunUntil(() => game.Find(Message + "/OkButton") != null);
            // The caption is read before OK closes the panel, and the close is waited out so the
            // next click reaches the menu.
            var text = game.Text(Message + "/Caption");
            Assert.True(game.Click(Message + "/OkButton"));
            game.RunUntil(() => game.Find(Message) == null);
            return text;
        }

        /// <summary>
        /// An open main sublevel shows IconSimpleCurrent; the bonus and puzzle boxes use
        /// IconBonusCurrent and IconPuzzleCurrent instead.
        /// </summary>
        private static bool Unlocked(GameHarness game, int sublevel) => InBox(game, sublevel, "IconSimpleCurrent") != null;

        /// <summary>
        /// star runs 1 to 3 under the box's Lenta; an alpha of 0 is read as a star not earned, e.g.
        /// star 3 of a sublevel finished with 2 stars.
        /// </summary>
        private static float StarAlpha(GameHarness game, int sublevel, int star) => InBox(game, sublevel, "Lenta/Star" + star).GetComponent<CanvasGroup>().alpha;

        [Fact]
        public void LockedBoxesArrowBookAndClose()
        {
            using var game = Menu();
            // On a fresh player, box 2, bonus box 7, puzzle box 8 and the right arrow each answer
            // with their own not-available message.
            Assert.Equal(Localized(LocalizedTextType.MessageLevelNotAvailible), ClickMessage(game, Box(2)));
            Assert.Equal(Localized(LocalizedTextType.MessageBonusLevelNotAvailible), ClickMessage(game, Box(7)));
            Assert.Equal(Localized(LocalizedTextType.MessagePuzzleLevelNotAvailible), ClickMessage(game, Box(8)));
            Assert.Equal(Localized(LocalizedTextType.MessageLevelsNotAvailible), ClickMessage(game, RightArrow));
            // Page dot 2 is not interactable while level 2 is locked, so Click returns false.
            Assert.False(game.Click("Canvas/LevelPanelGui/DotPanel/PageDot_2"));

            // The book shows level 1's description from the database.
            Assert.True(game.Click("Canvas/LevelPanelGui/BottomLeftPanel/BookButton"));
            game.RunUntil(() => game.Find("Canvas/LevelHelpPanelGui") != null);
            Assert.Equal(DataBaseHelper.GetLevel(MainMono.GetDataBase(), new Index1<LevelSet>(1)).GetDescription(), game.Text("Canvas/LevelHelpPanelGui/Description"));
            // This Close shuts only the help panel and leaves the level menu; the second Close
            // below goes back to the main menu.
            Assert.True(game.Click(Close));
            game.RunUntil(() => game.Find("Canvas/LevelHelpPanelGui") == null);
            Assert.Equal("levelMenuState", game.Scene);

            Assert.True(game.Click(Close));
            game.RunUntil(() => game.Scene == "mainMenuState");
        }

        [Fact]
        public void FinishedMainSublevelsOpenTheNextLevelToArrowsAndDots()
        {
            using var game = Menu();
            // Two stars on each of main sublevels 1 to 6 are set on the profile without clicks;
            // Reenter then shows the bonus box and the open right arrow.
            for (var sublevel = 1; sublevel <= 6; sublevel++)
            {
                Profile.CompleteSublevel(Number(1, sublevel), 2);
            }
            Reenter(game);
            game.RunUntil(() => InBox(game, 7, "IconBonusCurrent") != null);
            Assert.Equal(0f, StarAlpha(game, 6, 3));
            // The arrow's Lock overlay is waited on until its alpha reaches 0.
            game.RunUntil(() => game.Find(RightArrow + "/Lock").GetComponent<CanvasGroup>().alpha == 0f);

            Assert.True(game.Click(RightArrow));
            // Level 1's caption is Paris, so any other caption shows that level 2 is on screen.
            game.RunUntil(() => game.Find(Caption) != null && game.Text(Caption) != "Paris");
            WaitForLevelMenu(game);
            // The page switch also makes level 2 the profile's current level, where sublevel 1 is
            // open.
            Assert.Equal(2, Profile.CurrentProfile.CurrentLevelIndex.Value);
            Assert.True(Unlocked(game, 1));
            // Level 3 is still locked, so its dot does not respond.
            Assert.False(game.Click("Canvas/LevelPanelGui/DotPanel/PageDot_3"));

            // Dots and the left arrow then move between the two open pages in both directions.
            Assert.True(game.Click("Canvas/LevelPanelGui/DotPanel/PageDot_1"));
            game.RunUntil(() => game.Find(Caption) != null && game.Text(Caption) == "Paris");
            WaitForLevelMenu(game);
            Assert.True(game.Click("Canvas/LevelPanelGui/DotPanel/PageDot_2"));
            game.RunUntil(() => game.Find(Caption) != null && game.Text(Caption) != "Paris");
            WaitForLevelMenu(game);
            Assert.True(game.Click("Canvas/LevelArrowPanelGui/LeftPanel/LeftArrowButton"));
            game.RunUntil(() => game.Find(Caption) != null && game.Text(Caption) == "Paris");
            // Nothing may have been logged as an error during the whole run.
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PerfectLevelShowsItsAchievementUntilOk()
        {
            using var game = Menu();
            // Three stars on all eight sublevels of level 1, the puzzle included.
            for (var sublevel = 1; sublevel <= 8; sublevel++)
            {
                Profile.CompleteSublevel(Number(1, sublevel), 3);
            }
            Reenter(game);
            // Twice the default 600 frames are allowed for the achievement panel to appear after
            // the rebuild.
            game.RunUntil(() => game.Find("Canvas/AchievementPanelGui/OkButton") != null, 1200);
            Assert.Equal("Parisian", game.Text("Canvas/AchievementPanelGui/CaptionText"));
            Assert.True(game.Click("Canvas/AchievementPanelGui/OkButton"));
            game.RunUntil(() => game.Find("Canvas/AchievementPanelGui") == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void UnlockRules()
        {
            using var game = Menu();
            var p = Profile;
            // A new player has only the first sublevel of level 1 open.
            Assert.Equal(SublevelStateType.Unlocked, p.GetSublevelStateTypeLogic(Number(1, 1)));
            Assert.Equal(SublevelStateType.Locked, p.GetSublevelStateTypeLogic(Number(1, 2)));

            // Main sublevel n after n-1; the next level after main 6, whatever its stars.
            for (var sublevel = 1; sublevel <= 5; sublevel++)
            {
                p.CompleteSublevel(Number(1, sublevel), 3);
                Assert.Equal(SublevelStateType.Unlocked, p.GetSublevelStateTypeLogic(Number(1, sublevel + 1)));
            }
            // Level 2 stays locked after main sublevels 1 to 5.
            Assert.Equal(SublevelStateType.Locked, p.GetSublevelStateTypeLogic(Number(2, 1)));
            // One star on main sublevel 6 is enough: level 1's lock status becomes None and
            // UnlockedLevelLogic becomes 2.
            p.CompleteSublevel(Number(1, 6), 1);
            Assert.Equal(LockStatus.None, p.GetLockStatusLogic(new Index1<LevelSet>(1)));
            Assert.Equal(2, p.CurrentProfile.UnlockedLevelLogic.Value);
            Assert.Equal(SublevelStateType.Unlocked, p.GetSublevelStateTypeLogic(Number(2, 1)));

            // Bonus after every main sublevel has 2 stars or more; a better replay counts.
            Assert.Equal(SublevelStateType.Locked, p.GetSublevelStateTypeLogic(Number(1, 7)));
            // The replay with 2 stars replaces the 1, so all six main sublevels now have at least
            // 2 and the bonus opens.
            p.CompleteSublevel(Number(1, 6), 2);
            Assert.Equal(SublevelStateType.Unlocked, p.GetSublevelStateTypeLogic(Number(1, 7)));

            // Puzzle after the bonus has 2 stars or more.
            p.CompleteSublevel(Number(1, 7), 1);
            Assert.Equal(SublevelStateType.Locked, p.GetSublevelStateTypeLogic(Number(1, 8)));
            p.CompleteSublevel(Number(1, 7), 2);
            Assert.Equal(SublevelStateType.Unlocked, p.GetSublevelStateTypeLogic(Number(1, 8)));
            // Sublevel 1 still reports the 3 stars it was given first.
            Assert.Equal(3, p.GetSublevelStarLogic(Number(1, 1)));
        }
    }
}
