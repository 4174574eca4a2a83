/*
 * Checks behaviour that depends on things outside a level: the platform flag, the purchase store,
 * the config file read at start, and the promo portal reached over the loopback address. Tests
 * either start a new player through GameHarness and drive the level menu and paywall by object
 * paths, or restart the game on a copied Assets folder whose config.txt StartWithConfig has
 * rewritten. PlatformHelper.Android and the Billing store are static and outlive a test, so
 * Dispose resets both after each one.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OutsideTests : IDisposable
    {
        // The statics a test here may change: the platform and the billing stand-in.
        public void Dispose()
        {
            // xUnit calls Dispose after each test, so even a failed test leaves Android off and
            // the store reset for the next one.
            PlatformHelper.Android = false;
            Billing.Store.ResetForTest();
        }

        // Restarts the game on a copy of the shipped Assets/ whose config.txt has the line of KEY set to VALUE.
        private static GameHarness StartWithConfig(string key, string value)
        {
            // The assets are copied under the harness's data path, so each run edits its own
            // config.txt.
            var game = new GameHarness();
            var assets = GameHarness.CopyAssets(Path.Combine(game.DataPath, "Assets"));
            var config = Path.Combine(assets, "StreamingAssets", "config.txt");
            // Each line that starts with the key and a space becomes the key, a space and the
            // value; for example, platform with WindowsSteam gives "platform WindowsSteam". The
            // space stops a longer key that begins with the same text from matching, and a key
            // with no line adds nothing.
            File.WriteAllLines(config, File.ReadAllLines(config).Select(line => line.StartsWith(key + " ") ? key + " " + value : line));
            game.StartOn(assets);
            return game;
        }

        private const string RightArrow = "Canvas/LevelArrowPanelGui/RightPanel/RightArrowButton";

        // A mobile player who finished levels 1 and 2 (the purchase limit), in the level menu at level 2.
        private static GameHarness LevelMenuAtThePurchaseLimit()
        {
            var game = GameHarness.NewPlayer(android: true);
            var profiles = MainMono._stateMachine.StateMachineData.ProfileManager;
            profiles.SetGameplayMode(GameplayMode.Normal);
            // The profile is changed directly on the profile manager before the main menu's play
            // button is pressed.
            profiles.CompleteSublevel(new LevelNumber(new Index1<LevelSet>(1), GameplayHelper.MainSubevelIndex), 3);
            profiles.CompleteSublevel(new LevelNumber(GameplayHelper.MobileLockedLevelIndex, GameplayHelper.MainSubevelIndex), 3);
            profiles.SetCurrentLevelIndex(GameplayHelper.MobileLockedLevelIndex);
            game.RunUntil(() => game.Find("Canvas/MainPanelGui/PlayButton") != null);
            game.Click("Canvas/MainPanelGui/PlayButton");
            // A lock on the right arrow shows that the next level is held back.
            game.RunUntil(() => game.Scene == "levelMenuState" && game.Find(RightArrow + "/Lock") != null);
            return game;
        }

        [Fact]
        public void PaywallAnswersUnpaidSoTheLevelsStayLocked()
        {
            using var game = LevelMenuAtThePurchaseLimit();
            var profiles = MainMono._stateMachine.StateMachineData.ProfileManager;
            Assert.Equal(LockStatus.LockedByPurchase, profiles.GetLockStatusLogic(GameplayHelper.MobileLockedLevelIndex));
            // With the store uninitialized, the paywall button answers with the no-internet
            // message.
            Billing.Store.SetUninitializedForTest();
            game.Click("Canvas/LevelTopLeftPanelGui/PaywallButton");
            game.RunUntil(() => game.Find("Canvas/MessagePanelGui(Clone)/MainPanel/Caption") != null);
            Assert.Equal(profiles.DataBase.GetLocalizedText(DataBaseLib.LocalizedTextType.MessageNoInternet), game.Text("Canvas/MessagePanelGui(Clone)/MainPanel/Caption"));
            game.Click("Canvas/MessagePanelGui(Clone)/MainPanel/OkButton");
            // Reset before the buy below, which is expected to get an unpaid answer.
            Billing.Store.ResetForTest();

            game.Click(RightArrow);
            game.RunUntil(() => game.Find("Canvas/PaywallPanelGui/PricePanel/BuyButton") != null);
            game.Click("Canvas/PaywallPanelGui/PricePanel/BuyButton");
            game.Frames(10);
            // After an unpaid buy, the game is still on the paywall ten frames later.
            Assert.Equal("paywallState", game.Scene);
            game.Click("Canvas/PaywallTopRightPanelGui/CloseButton");
            game.RunUntil(() => game.Scene == "levelMenuState" && game.Find(RightArrow + "/Lock") != null);
            Assert.NotNull(game.Find("Canvas/LevelTopLeftPanelGui/PaywallButton"));
            Assert.Equal(LockStatus.LockedByPurchase, profiles.GetLockStatusLogic(GameplayHelper.MobileLockedLevelIndex));
            // Nothing changed: the lock, the paywall button and the unlocked level 2 are as
            // before.
            Assert.Equal(2, profiles.CurrentProfile.UnlockedLevelLogic.Value);
        }

        [Fact]
        public void OnlyATestsPaidAnswerUnlocksTheLevels()
        {
            using var game = LevelMenuAtThePurchaseLimit();
            var profiles = MainMono._stateMachine.StateMachineData.ProfileManager;
            // Makes the store answer paid for the unlock-all product, so the buy returns to the
            // level menu.
            Billing.Store.SetPaidForTest(PurchaseManager.UnlockAllLevelsProductId);
            game.Click("Canvas/LevelTopLeftPanelGui/PaywallButton");
            game.RunUntil(() => game.Find("Canvas/PaywallPanelGui/PricePanel/BuyButton") != null);
            game.Click("Canvas/PaywallPanelGui/PricePanel/BuyButton");
            game.RunUntil(() => game.Scene == "levelMenuState");
            Assert.Equal(LockStatus.None, profiles.GetLockStatusLogic(GameplayHelper.MobileLockedLevelIndex));
            // The paid answer removes the lock, raises the unlocked level to 3 and drops the need
            // for the paywall button.
            Assert.Equal(3, profiles.CurrentProfile.UnlockedLevelLogic.Value);
            Assert.False(profiles.GetNeedPaywallButton());
        }

        [Theory]
        [InlineData(true, LockStatus.LockedByPurchase, 2)]
        [InlineData(false, LockStatus.None, 4)]
        public void MobileLocksLevelsFromThePurchaseLimitOn(bool android, LockStatus fromLimit, int unlocked)
        {
            // Runs once as mobile and once as desktop, on data loaded without a running game.
            // After levels 1 to 3 are completed, level 1 stays open either way. On mobile, the
            // locked level and level 3 report LockedByPurchase and the unlocked level stays at 2;
            // on desktop, nothing is locked and the unlocked level reaches 4.
            PlatformHelper.Android = android;
            var profiles = GameHarness.LoadData().ProfileManager;
            profiles.Create("Alice");
            for (int level = 1; level <= 3; level++)
                profiles.CompleteSublevel(new LevelNumber(new Index1<LevelSet>(level), GameplayHelper.MainSubevelIndex), 3);

            Assert.Equal(LockStatus.None, profiles.GetLockStatusLogic(new Index1<LevelSet>(1)));
            Assert.Equal(fromLimit, profiles.GetLockStatusLogic(GameplayHelper.MobileLockedLevelIndex));
            Assert.Equal(fromLimit, profiles.GetLockStatusLogic(new Index1<LevelSet>(3)));
            Assert.Equal(fromLimit, profiles.GetLockStatus2(GameplayHelper.MobileLockedLevelIndex));
            Assert.Equal(unlocked, profiles.CurrentProfile.UnlockedLevelLogic.Value);
            Assert.Equal(android, profiles.GetNeedPaywallButton());
        }

        [Fact]
        public void WindowsSteamQuitsAtStartSinceSteamDidNotStartIt()
        {
            using var game = StartWithConfig("platform", "WindowsSteam");
            game.Frames(3);
            // Within three frames the host has stopped, and the Steam controller chosen from the
            // config is in place.
            Assert.False(Host.IsRunning);
            Assert.IsType<SteamPlatformController>(MainMono._stateMachine.StateMachineData.PlatformController);
        }

        [Fact]
        public void MoreGamesListsThePortalsGamesAndOpensALink()
        {
            // Binding port 0 lets the system pick a free loopback port; the listener is stopped so
            // the portal can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var portal = PromoPortal.Portal.Start(port);
            var output = new StringWriter();
            var console = Console.Out;
            try
            {
                using var game = StartWithConfig("promo_portal", "http://127.0.0.1:" + port + "/");
                // the portal answers in real time, faster or slower than the frames run: wait up to 10 s for it
                for (var i = 0; i < 1000 && PromoService.Instance?.IsReady != true; i++)
                {
                    Host.Step();
                    System.Threading.Thread.Sleep(10);
                }
                // Both conditions are needed: the name request to enter a name, and a ready promo
                // service for the more-games list.
                game.RunUntil(() => game.Find(GameHarness.NameRequest) != null && PromoService.Instance.IsReady);
                game.EnterName("Alice");
                game.RunUntil(() => game.Find("Canvas/UiMenuLayoutGui/MoreGamesButton") != null);
                game.Click("Canvas/UiMenuLayoutGui/MoreGamesButton");
                game.RunUntil(() => game.Find("Canvas/UiMoreGamesGui/Panel/HideButton") != null);
                // the portal leaves out the asking game (promo_game_name): three buttons of nine
                Assert.NotNull(game.Find("Canvas/UiMoreGamesGui/Panel/Grid/Button3"));
                Assert.Null(game.Find("Canvas/UiMoreGamesGui/Panel/Grid/Button4"));
                // The console is redirected only now, so the captured output holds what the
                // Button2 click writes.
                Console.SetOut(output);
                game.Click("Canvas/UiMoreGamesGui/Panel/Grid/Button2");
                Assert.Contains("OpenURL https://example.com/games/word_voyage", output.ToString());
                game.Click("Canvas/UiMoreGamesGui/Panel/HideButton");
                game.RunUntil(() => game.Find("Canvas/UiMoreGamesGui") == null);
            }
            finally
            {
                // Runs even after a failed assert, so later tests get the real console back and
                // the portal is closed.
                Console.SetOut(console);
                portal.Close();
            }
        }
    }
}
