/*
 * Exercises the store and bonus rules in two ways: frame-driven tests that click through the
 * running game with the harness and read the UI and the saved profile file, and rule tests that
 * call ProfileManager and LevelProgress directly on loaded data without a frame loop. Progress is
 * set up through the profile (CompleteSublevel, UpgradeBonus, Money) before any UI opens, so the
 * UI checks start from known coins, stars and bonus levels. The prices agree across tests: a bonus
 * upgrade costs 480 and then 1000, the first store item 200 and item 23 costs 350.
 */
using System;
using System.IO;
using System.Linq;
using DataBaseLib;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        private const string Shop = "Canvas/ShopPanelGui";
        private const string Message = "Canvas/MessagePanelGui(Clone)/MainPanel";

        /// <summary>
        /// Read through MainMono's static state machine on each access, so it refers to the profile
        /// manager of the game the harness is currently running.
        /// </summary>
        private static ProfileManager Profile => MainMono._stateMachine.StateMachineData.ProfileManager;

        /// <summary>
        /// Turns plain level and sublevel numbers, as in 2.4 for level 2 sublevel 4, into the
        /// LevelNumber the profile and level database take.
        /// </summary>
        private static LevelNumber Sublevel(int level, int sublevel)
        {
            return new LevelNumber(new Index1<LevelSet>(level), new Index1<SublevelSet>(sublevel));
        }

        /// <summary>
        /// Waits for the storeState scene and then two more frames, so callers do not inspect the
        /// store on the very frame the state changes.
        /// </summary>
        private static void EnterStore(GameHarness game)
        {
            game.Click("Canvas/MainPanelGui/StoreButton");
            game.RunUntil(() => game.Scene == "storeState");
            game.Frames(2);
        }

        [Fact]
        public void CoinsFromWinsBuyABonusUpgradeAndAnItemThatShowsInTheStore()
        {
            using var game = GameHarness.NewPlayer();
            foreach (var sublevel in new[] { 1, 2, 3, 4, 5, 6, 7, 8 })
            {
                Profile.CompleteSublevel(Sublevel(1, sublevel), 3);
            }
            foreach (var sublevel in new[] { 1, 2, 3, 4 })
            {
                Profile.CompleteSublevel(Sublevel(2, sublevel), 3);
            }
            // Twelve three-star sublevels, eight of level 1 and four of level 2, are expected to
            // leave the profile with 720 coins.
            Assert.Equal(720, Profile.CurrentProfile.Money);
            EnterStore(game);
            // The first store visit opens a hello message, which is dismissed here before the
            // bottom buttons are used.
            game.RunUntil(() => game.Find(Message) != null);
            Assert.Equal(MainMono.GetDataBase().GetLocalizedText(LocalizedTextType.StoreHello), game.Text(Message + "/Caption"));
            game.Click(Message + "/OkButton");
            game.RunUntil(() => game.Find(Message) == null);

            game.Click("Canvas/StoreBottomLeftPanelGui/BonusButton");
            game.RunUntil(() => game.Find(Shop + "/MoneyPanel/MoneyCount") != null);
            // The money panel mirrors the profile's 720 coins, and the first slot offers the next
            // Eye level at 480.
            Assert.Equal("720", game.Text(Shop + "/MoneyPanel/MoneyCount"));
            Assert.Equal("480", game.Text(Shop + "/SlotContainer/StoreSlot1/MoneyFrame/MoneyCount"));
            game.Click(Shop + "/SlotContainer/StoreSlot1");
            // the Eye slot comes back with the price of level 3, which Alice cannot pay: NoMoneyInShop
            game.RunUntil(() => game.Find(Shop + "/SlotContainer/StoreSlot1/MoneyFrame/MoneyCount")?.GetComponent<Text>().text == "1000");
            // The level-3 price appearing in the slot is the signal that the purchase went
            // through; the profile then holds Eye at Level2.
            Assert.Equal(BonusLevelType.Level2, Profile.CurrentProfile.EyeBonusLevelType);
            // With 240 coins against a price of 1000, the click brings up the NoMoneyInShop
            // message and leaves the Eye level unchanged.
            game.Click(Shop + "/SlotContainer/StoreSlot1");
            Assert.Equal(MainMono.GetDataBase().GetLocalizedText(LocalizedTextType.NoMoneyInShop), game.Text(Message + "/Caption"));
            Assert.Equal(BonusLevelType.Level2, Profile.CurrentProfile.EyeBonusLevelType);
            game.Click(Message + "/OkButton");
            game.Click(Shop + "/CloseButton");
            game.RunUntil(() => game.Find(Shop) == null && game.Find(Message) == null);

            // The Item00 object is absent before the purchase and present after it, which the last
            // checks of this test rely on.
            Assert.Null(game.Find("Item00"));
            game.Click("Canvas/StoreBottomRightPanelGui/ItemButton");
            game.RunUntil(() => game.Find(Shop + "/SlotContainer/StoreSlot1") != null);
            Assert.Equal("200", game.Text(Shop + "/SlotContainer/StoreSlot1/MoneyFrame/MoneyCount"));
            game.Click(Shop + "/SlotContainer/StoreSlot1");
            game.RunUntil(() => game.Find(Shop) == null && game.Find("Item00") != null);
            // 720 - 480 - 200 leaves 40, the same value the saved record is checked for below.
            Assert.Equal(720 - 480 - 200, Profile.CurrentProfile.Money);

            // The record is read back from disk to confirm both purchases were written: Eye at
            // level 2, 40 coins and item 0 in the item list.
            var saved = File.ReadAllText(Path.Combine(game.DataPath, "ProfileRecord_0.txt"));
            Assert.Contains("\"eyeBonusLevelType\":2", saved);
            Assert.Contains("\"money\":40", saved);
            Assert.Contains("\"itemList\":[{\"value\":0}]", saved);

            game.Click("Canvas/StoreTopRightPanelGui/CloseButton");
            game.RunUntil(() => game.Scene == "mainMenuState" && game.Find("Canvas/MainPanelGui/StoreButton") != null);
            // the hello message is shown once
            EnterStore(game);
            // Ten frames give the message time to appear; its absence and the still-present Item00
            // show both states held across leaving and re-entering the store.
            game.Frames(10);
            Assert.Null(game.Find(Message));
            Assert.NotNull(game.Find("Item00"));
        }

        [Fact]
        public void ThreeStarsOnTheListedSublevelsEarnAnAchievementThatTheStoreShowsWithItsTooltip()
        {
            using var game = GameHarness.NewPlayer();
            // "First steps": the first three mosaics of level 1 with three stars
            foreach (var sublevel in new[] { 1, 2, 3 })
            {
                Profile.CompleteSublevel(Sublevel(1, sublevel), 3);
            }
            // Three-star results on 1.1 to 1.3 put achievement 0 in the logic list, and the record
            // on disk already holds it when read straight afterwards.
            Assert.Equal(new[] { new Index1<AchievementSet>(0) }, Profile.CurrentProfile.AchievementListLogic);
            Assert.Contains("\"achievementListLogic\":[{\"value\":0}]", File.ReadAllText(Path.Combine(game.DataPath, "ProfileRecord_0.txt")));

            // with platform Windows the empty platform takes the achievements (SyncAchievement); the store shows them
            Assert.IsType<EmptyPlatformController>(MainMono._stateMachine.StateMachineData.PlatformController);
            MainMono._stateMachine.StateMachineData.SyncAchievement();
            EnterStore(game);
            game.RunUntil(() => game.Find("Achievement00") != null);
            // Only achievement 0 is earned, so no second achievement object appears.
            Assert.Null(game.Find("Achievement01"));
            Assert.Contains(new Index1<AchievementSet>(0), Profile.CurrentProfile.AchievementListStore);
            var achievement = MainMono.GetDataBase().GetAchievement(new Index1<AchievementSet>(0));

            // Moving the mouse to the achievement collider's screen point raises the tooltip,
            // whose text is the caption and the result joined by a newline.
            var point = Host.ScreenPointOf("AchievementCollider00");
            Host.SetMousePosition(point.x, point.y);
            game.RunUntil(() => game.Find("Canvas/TooltipPanelGui(Clone)/Text") != null);
            Assert.Equal(achievement.GetCaption() + "\n" + achievement.GetResult(), game.Text("Canvas/TooltipPanelGui(Clone)/Text"));
        }

        private const string Grid = "CenterGameObject/GridCenterGameObject/GridGameObject/";

        /// <summary>
        /// Counts objects named path#0, path#1 and so on, stopping at the first index that finds
        /// nothing; a gap ends the count and a missing #0 gives zero.
        /// </summary>
        private static int Count(GameHarness game, string path)
        {
            var count = 0;
            while (game.Find(path + "#" + count) != null)
            {
                count++;
            }
            return count;
        }

        [Fact]
        public void EyeBoughtToLevelThreeOpensThreeCellsInAMosaic()
        {
            using var game = GameHarness.NewPlayer();
            Profile.SetGameplayMode(GameplayMode.Normal);
            // Money is set to 480 + 1000, the two upgrade prices, so both UpgradeBonus calls can
            // be paid and Eye reaches level 3 before the level opens.
            Profile.CurrentProfile.Money = 1480;
            Profile.UpgradeBonus(BonusType.Eye);
            Profile.UpgradeBonus(BonusType.Eye);
            game.Click("Canvas/MainPanelGui/PlayButton");
            game.RunUntil(() => game.Find("Canvas/LevelBoxContainerGui/Container/LevelBoxGui(Clone)#7") != null);
            // Level box #7 is opened and the mosaic's message panel dismissed before any bonus
            // check.
            game.Click("Canvas/LevelBoxContainerGui/Container/LevelBoxGui(Clone)#7");
            game.RunUntil(() => game.Find("MosaicCanvasPref/MessagePanelGui(Clone)/MainPanel/OkButton") != null);
            game.Click("MosaicCanvasPref/MessagePanelGui(Clone)/MainPanel/OkButton");
            game.Frames(30);
            // After 30 frames the Eye button shows its Frame3 child and the grid holds no
            // CellColorPref clones yet.
            Assert.NotNull(game.Find("MosaicCanvasPref/MosaicRightPanelGui/BonusButton_0/Frame3"));
            Assert.Equal(0, Count(game, Grid + "CellColorPref(Clone)"));

            Assert.True(game.Click("MosaicCanvasPref/MosaicRightPanelGui/BonusButton_0"));
            // One Eye use at level 3 yields three coloured cells; the extra 30 frames confirm the
            // count stays at three instead of growing.
            game.RunUntil(() => Count(game, Grid + "CellColorPref(Clone)") == 3);
            game.Frames(30);
            Assert.Equal(3, Count(game, Grid + "CellColorPref(Clone)"));
            // the meter is empty: a second click does nothing
            game.Click("MosaicCanvasPref/MosaicRightPanelGui/BonusButton_0");
            game.Frames(30);
            Assert.Equal(3, Count(game, Grid + "CellColorPref(Clone)"));
        }

        // The game's data as StateMachineData loads it, with a new profile "Bob" (rule tests, no frame loop).
        private static StateMachineData NewPlayer()
        {
            var data = GameHarness.LoadData();
            data.ProfileManager.Create("Bob");
            return data;
        }

        [Fact]
        public void UpgradeBonusAndBuyItemPayFromTheProfileUpToLevelThree()
        {
            var profile = NewPlayer().ProfileManager;
            profile.CurrentProfile.Money = 5000;
            profile.UpgradeBonus(BonusType.Fill);
            profile.UpgradeBonus(BonusType.Fill);
            // Two upgrades take Fill to Level3. NeedUpgradeBonus then reports false, and a third
            // UpgradeBonus throws without touching the money, which stays at 5000 - 480 - 1000.
            Assert.Equal(BonusLevelType.Level3, profile.GetBonusDictionary()[BonusType.Fill]);
            Assert.False(profile.NeedUpgradeBonus(BonusType.Fill));
            Assert.Throws<Exception>(() => profile.UpgradeBonus(BonusType.Fill));
            Assert.Equal(5000 - 480 - 1000, profile.CurrentProfile.Money);

            // an item is bought once
            var item = new Index1<ItemSet>(23);
            // The first BuyItem charges item 23's price of 350 and marks it bought; the second
            // throws and charges nothing.
            profile.BuyItem(item);
            Assert.True(profile.ItemBuyed(item));
            Assert.Throws<Exception>(() => profile.BuyItem(item));
            Assert.Equal(5000 - 480 - 1000 - 350, profile.CurrentProfile.Money);
        }

        [Fact]
        public void AnAchievementNeedsThreeStarsOnEverySublevelItLists()
        {
            var profile = NewPlayer().ProfileManager;
            // "Explorer" lists 4.1 and 15.1
            var explorer = new Index1<AchievementSet>(5);
            // Stars count per listed sublevel: 15.1 at three stars with 4.1 at one star is not
            // enough, and raising 4.1 to three stars completes Explorer.
            profile.CompleteSublevel(Sublevel(15, 1), 3);
            profile.CompleteSublevel(Sublevel(4, 1), 1);
            Assert.False(profile.AchievementExistLogic(explorer));
            profile.CompleteSublevel(Sublevel(4, 1), 3);
            Assert.Equal(new[] { explorer }, profile.CurrentProfile.AchievementListLogic);
            // a later worse result keeps the stars and the achievement
            profile.CompleteSublevel(Sublevel(4, 1), 1);
            Assert.Equal(3, profile.GetSublevelStarLogic(Sublevel(4, 1)));
            Assert.True(profile.AchievementExistLogic(explorer));
            // The logic list and the store list are kept apart: the achievement reaches the store
            // list only through SyncAchievementStore.
            Assert.False(profile.AchievementExistStore(explorer));
            profile.SyncAchievementStore(explorer);
            Assert.True(profile.AchievementExistStore(explorer));
        }

        /// <summary>
        /// Builds a fresh LevelProgress for sublevel 1.1 from the level database, with the
        /// profile's current bonus levels and Normal mode, so each section of a test can start from
        /// a new mosaic.
        /// </summary>
        private static LevelProgress NewMosaic(ProfileManager profile, StateMachineData data)
        {
            var levelNumber = Sublevel(1, 1);
            return new LevelProgress(data.LevelDataBase.Get(levelNumber).LevelData, levelNumber, profile.GetBonusDictionary(), true,
                GameplayMode.Normal, profile, data.DataBase);
        }

        private static Index2<LevelGrid> Cell(int row, int column)
        {
            return new Index2<LevelGrid>(row, column);
        }

        [Fact]
        public void BonusesOpenCellsAsTheirLevelsSayAndRefillOverTime()
        {
            // level 1.1 is a 5x5 heart of colour 0 with one cell of colour 1 at (2,1)
            var data = NewPlayer();
            var profile = data.ProfileManager;
            var colour0 = new Index1<LevelColorSlot>(0);
            var mosaic = NewMosaic(profile, data);
            // Counts the grid cells currently marked opened; the Blast check at the end uses it.
            Func<int> opened = () => mosaic.LevelData.LevelGrid.Count(c => mosaic.CellOpened[c]);

            // a cell opened by a bonus completes its colour: the Eye on colour 1 opens its single cell (2,1)
            mosaic.SwitchColor(new Index1<LevelColorSlot>(1));
            mosaic.SelectedBonusType = BonusType.Eye;
            // Though MakeMoveBonus gets (0,0), the cell that opens is (2,1), the only cell of
            // colour 1.
            mosaic.MakeMoveBonus(Cell(0, 0));
            Assert.True(mosaic.CellOpened[Cell(2, 1)]);
            Assert.True(mosaic.ColorProgressList[new Index1<LevelColorSlot>(1)].Completed);

            // the other meters fill in 300 s (Normal)
            mosaic = NewMosaic(profile, data);
            // 150 seconds, half of the 300, leaves the Area meter unavailable; the second 150
            // makes it available.
            mosaic.OnUpdate(150);
            Assert.False(mosaic.BonusState[BonusType.Area].IsAvailable());
            mosaic.OnUpdate(150);
            Assert.True(mosaic.BonusState[BonusType.Area].IsAvailable());

            // Area level 1: a cross; cells of another colour or empty get a dot
            mosaic.SelectedBonusType = BonusType.Area;
            mosaic.MakeMoveBonus(Cell(1, 2));
            // The cross on (1,2) opens it with its left, right and lower neighbours, and ordering
            // by Row * 10 + Column sorts the 5x5 cells row by row. The upper arm (0,2) stays
            // closed and gets a dot in colour 0's list instead.
            Assert.Equal(new[] { Cell(1, 1), Cell(1, 2), Cell(1, 3), Cell(2, 2) }, mosaic.LevelData.LevelGrid.Where(c => mosaic.CellOpened[c]).OrderBy(c => c.Row * 10 + c.Column));
            Assert.True(mosaic.ColorProgressList[colour0].CellDot[Cell(0, 2)]);

            // Fill level 1: two steps from an opened cell through its colour
            mosaic = NewMosaic(profile, data);
            mosaic.OnUpdate(300);
            // The meter is filled with 300 seconds and (1,2) is opened with SetColor, so Fill has
            // an opened cell to spread from.
            mosaic.MakeMove(new[] { Cell(1, 2) }, ClickMode.SetColor);
            mosaic.SelectedBonusType = BonusType.Fill;
            mosaic.MakeMoveBonus(Cell(1, 2));
            // Two steps down from (1,2) reach (3,2); (2,1), of colour 1, gets a dot, and (4,2),
            // three rows away, stays closed.
            Assert.True(mosaic.CellOpened[Cell(3, 2)]);
            Assert.True(mosaic.ColorProgressList[colour0].CellDot[Cell(2, 1)]);
            Assert.False(mosaic.CellOpened[Cell(4, 2)]);

            // Blast: the opened cell flies to another cell of its colour
            mosaic = NewMosaic(profile, data);
            mosaic.OnUpdate(300);
            mosaic.MakeMove(new[] { Cell(1, 2) }, ClickMode.SetColor);
            mosaic.SelectedBonusType = BonusType.Blast;
            mosaic.MakeMoveBonus(Cell(1, 2));
            // After the blast, (1,2) is closed and exactly one cell is open, so the opened cell
            // moved rather than multiplied.
            Assert.False(mosaic.CellOpened[Cell(1, 2)]);
            Assert.Equal(1, opened());
        }

        [Fact]
        public void HiddenPickupsGiveALifeCoinsAndBonusMeter()
        {
            var data = NewPlayer();
            var profile = data.ProfileManager;
            var mosaic = NewMosaic(profile, data);
            // the heart has 16 coloured cells: 3 coins (30 coins of 10), 3 lives and the rest bonus cells
            Assert.Equal(3, mosaic.LevelData.LevelGrid.Count(c => mosaic.CellBonusType[c] == BonusType.Money));
            Assert.Equal(3, mosaic.LevelData.LevelGrid.Count(c => mosaic.CellBonusType[c] == BonusType.Life));
            Assert.Equal(10, mosaic.LevelData.LevelGrid.Count(c => SetInfoHelper.OnlyBonusType.Contains(mosaic.CellBonusType[c])));

            // The three row-3 cells are overwritten with known pickups, so the move's outcome does
            // not depend on what they held before.
            mosaic.CellBonusType.Set(Cell(3, 1), BonusType.Life);
            mosaic.CellBonusType.Set(Cell(3, 2), BonusType.Money);
            mosaic.CellBonusType.Set(Cell(3, 3), BonusType.Blast);
            mosaic.MakeMove(new[] { Cell(3, 1), Cell(3, 2), Cell(3, 3) }, ClickMode.SetColor);
            // The move gives one life above the level-1 starting count, 10 coins from one coin
            // cell, and 0.34 of the Blast meter, compared to three decimal places.
            Assert.Equal(GameplayHelper.GetLifeCount(BonusLevelType.Level1) + 1, mosaic.Life);
            Assert.Equal(10, mosaic.Money);
            Assert.Equal(0.34f, mosaic.BonusState[BonusType.Blast].Progress, 3);

            // no coin cells once the sublevel is completed
            profile.CompleteSublevel(Sublevel(1, 1), 3);
            // A new LevelProgress is built after the completion so it starts from the profile's
            // completed state.
            mosaic = NewMosaic(profile, data);
            Assert.DoesNotContain(mosaic.LevelData.LevelGrid, c => mosaic.CellBonusType[c] == BonusType.Money);
        }
    }
}
