/*
 * Round-trips a profile with every field set through ProfileRecord and SettingsManager on disk.
 * The test saves it into one slot, reopens the settings, loads it back and compares it field by
 * field, then removes it and checks the slot is undefined again. OnEachPlatform repeats the whole
 * trip with the Android flag off and then on, and each pass starts from its own temporary folder
 * via Host.Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Places the class in the xUnit collection named Host, so it never runs at the same time as
    /// other tests in that collection.
    /// </summary>
    [Collection("Host")]
    public class ProfileSaveTests
    {
        /// <summary>
        /// Turns plain numbers into a list of indices in the same order; for example,
        /// Indices&lt;ItemSet&gt;(3, 17, 0) gives three items, the last with value 0.
        /// </summary>
        private static List<Index1<T>> Indices<T>(params int[] values)
        {
            return values.Select(v => new Index1<T>(v)).ToList();
        }

        /// <summary>
        /// Every field is set away from its default, and each visual value differs from its logic
        /// one, so a field dropped or swapped on save shows up in the compare. The name holds an
        /// accented letter and quotes. A new object is built per call, so the expected profile is
        /// never the saved one.
        /// </summary>
        private static ProfileV1 FullProfile()
        {
            return new ProfileV1
            {
                PlayerName = "Zoé \"Z\" 2",
                DeviceId = "device-42",
                CurrentLevelIndex = new Index1<LevelSet>(7),
                SublevelStateList = new List<SublevelState>
                {
                    new SublevelState(new LevelNumber(new Index1<LevelSet>(3), new Index1<SublevelSet>(4)), 2, SublevelStateType.Completed) { StarVisual = 1, StateTypeVisual = SublevelStateType.Unlocked },
                    new SublevelState(new LevelNumber(new Index1<LevelSet>(5), new Index1<SublevelSet>(6)), 3, SublevelStateType.Hidden),
                },
                LevelStateList = new List<LevelState>
                {
                    new LevelState(new Index1<LevelSet>(4), false) { ShowedQuestionList = Indices<QuestionSet>(2, 1), LockStatusLogic = LockStatus.LockedByPurchase, LockStatusVisual = LockStatus.LockedTemporary },
                    new LevelState(new Index1<LevelSet>(9), false),
                },
                EyeBonusLevelType = BonusLevelType.Level2,
                AreaBonusLevelType = BonusLevelType.Level3,
                FillBonusLevelType = BonusLevelType.Level2,
                BlastBonusLevelType = BonusLevelType.Level1,
                LifeBonusLevelType = BonusLevelType.Level3,
                Money = 123456,
                UnlockedLevelLogic = new Index1<LevelSet>(11),
                UnlockedLevelVisual = new Index1<LevelSet>(10),
                ItemList = Indices<ItemSet>(3, 17, 0),
                AchievementListLogic = Indices<AchievementSet>(1, 6),
                AchievementListVisual = Indices<AchievementSet>(6),
                AchievementListStore = Indices<AchievementSet>(2, 4, 5),
                StoreTextShowed = true,
                MainLevelCompleteShowed = true,
                GameplayMode = GameplayMode.Expert,
            };
        }

        private static void AssertSameProfile(ProfileV1 expected, ProfileV1 actual)
        {
            Assert.Equal(expected.PlayerName, actual.PlayerName);
            Assert.Equal(expected.DeviceId, actual.DeviceId);
            Assert.Equal(expected.CurrentLevelIndex, actual.CurrentLevelIndex);
            // Sublevel and level states are compared as tuples of their values, so the check does
            // not rely on how those classes define equality; question lists become a comma-joined
            // string, which keeps their order.
            Assert.Equal(
                expected.SublevelStateList.Select(s => (s.LevelNumber.Level.Value, s.LevelNumber.Sublevel.Value, s.StarLogic, s.StarVisual, s.StateTypeLogic, s.StateTypeVisual)),
                actual.SublevelStateList.Select(s => (s.LevelNumber.Level.Value, s.LevelNumber.Sublevel.Value, s.StarLogic, s.StarVisual, s.StateTypeLogic, s.StateTypeVisual)));
            Assert.Equal(
                expected.LevelStateList.Select(s => (s.LevelIndex, string.Join(",", s.ShowedQuestionList), s.LockStatusLogic, s.LockStatusVisual)),
                actual.LevelStateList.Select(s => (s.LevelIndex, string.Join(",", s.ShowedQuestionList), s.LockStatusLogic, s.LockStatusVisual)));
            // The five bonus levels are compared as one array in a fixed order, from Eye to Life.
            Assert.Equal(
                new[] { expected.EyeBonusLevelType, expected.AreaBonusLevelType, expected.FillBonusLevelType, expected.BlastBonusLevelType, expected.LifeBonusLevelType },
                new[] { actual.EyeBonusLevelType, actual.AreaBonusLevelType, actual.FillBonusLevelType, actual.BlastBonusLevelType, actual.LifeBonusLevelType });
            Assert.Equal(expected.Money, actual.Money);
            Assert.Equal(expected.UnlockedLevelLogic, actual.UnlockedLevelLogic);
            Assert.Equal(expected.UnlockedLevelVisual, actual.UnlockedLevelVisual);
            // List fields are compared element by element, in order.
            Assert.Equal(expected.ItemList, actual.ItemList);
            Assert.Equal(expected.AchievementListLogic, actual.AchievementListLogic);
            Assert.Equal(expected.AchievementListVisual, actual.AchievementListVisual);
            Assert.Equal(expected.AchievementListStore, actual.AchievementListStore);
            Assert.Equal(expected.StoreTextShowed, actual.StoreTextShowed);
            Assert.Equal(expected.MainLevelCompleteShowed, actual.MainLevelCompleteShowed);
            Assert.Equal(expected.GameplayMode, actual.GameplayMode);
        }

        // the desktop and the mobile build write the indices in different JSON shapes
        private static void OnEachPlatform(Action action)
        {
            try
            {
                // Desktop runs first, then mobile; the finally resets the flag to desktop even
                // when an assertion inside the action throws.
                foreach (bool mobile in new[] { false, true })
                {
                    PlatformHelper.Android = mobile;
                    action();
                }
            }
            finally
            {
                PlatformHelper.Android = false;
            }
        }

        [Fact]
        public void ProfileRecordSavedBySettingsManagerLoadsBack()
        {
            // The config is read from the Assets folder in the test's build output.
            var config = new ApplicationConfig(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "config.txt")));
            var index = new Index1<ProfileSet>(2);
            OnEachPlatform(() =>
            {
                // Each pass gets a new temporary folder, so the mobile pass cannot read the
                // desktop pass's files.
                Host.Reset(Path.Combine(Path.GetTempPath(), "ruletests-" + Guid.NewGuid().ToString("N")));
                var settings = new SettingsManager("en", null, config);
                var record = new ProfileRecord(settings.Profile[index], FullProfile(), index);
                // The slot is still undefined before the first Save.
                Assert.True(record.IsUndef());
                record.Save();
                // The reopened manager reads this current index back below.
                settings.CurrentProfileIndex = index;

                var reopened = new SettingsManager("en", null, config);
                Assert.Equal(index, reopened.CurrentProfileIndex);
                // Of the five slots, only the third in order is defined after the save.
                Assert.Equal(new[] { false, false, true, false, false }, reopened.Profile.Select(p => !SettingsManager.IsProfileUndefined(p)));
                // A record built with a null profile gets its profile from Load.
                var loaded = new ProfileRecord(reopened.Profile[index], null, index);
                loaded.Load();
                AssertSameProfile(FullProfile(), loaded.Profile);

                loaded.Remove();
                // After Remove, a fresh manager reports the slot as undefined again.
                Assert.True(new ProfileRecord(new SettingsManager("en", null, config).Profile[index], null, index).IsUndef());
            });
        }
    }
}
