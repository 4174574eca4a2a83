/*
 * Manages a fixed array of profile slots and the game progress of whichever slot
 * SettingsManager.CurrentProfileIndex selects. The constructor builds one record per slot from the
 * settings entries and loads the defined ones; Create, Remove and Reset then fill, shift or
 * overwrite slots. Nearly every other method reads or changes CurrentProfile, and the changing
 * ones end by saving the current record. Progress is kept twice: "logic" values (stars, sublevel
 * state, level lock status, unlocked level, achievements) change at once in CompleteSublevel and
 * IosPurchase, while "visual" and store copies change only when the Sync methods copy the logic
 * values across. CompleteSublevel drives the main chain: stars and money, completion, then level
 * locks, sublevel unlocks and achievements, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class ProfileManager : IMosaicProfileManager
    {
        /// <summary>
        /// Initialize sets Initialized once every slot has been rebuilt and the defined ones
        /// loaded.
        /// </summary>
        public enum StateType
        {
            WaitForInitialize,
            Initialized,
            InitializationFailed,
            InitializedVersionAbsolete
        }

        private readonly LogMessager LogMessager;
        private readonly string DeviceId;

        public readonly SettingsManager SettingsManager;
        public readonly DataBase DataBase;
        public readonly Random Random;

        /// <summary>
        /// One record per index of the profile set; a record whose IsUndef is true is a free slot
        /// that Create may fill.
        /// </summary>
        public readonly Array1<ProfileSet, ProfileRecord> ProfileRecord;
        public StateType State;

        public ProfileManager(LogMessager logMessager, SettingsManager settingsManager, DataBase dataBase, Random random)
        {
            LogMessager = logMessager;
            SettingsManager = settingsManager;
            DataBase = dataBase;
            Random = random;
            // The array is allocated empty here, and Initialize fills every slot before any other
            // member is used.
            ProfileRecord = new Array1<ProfileSet, ProfileRecord>(SetInfoHelper.ProfileSet);
            // Read once; every profile made by Create or Reset is stamped with this same device
            // id.
            DeviceId = PlatformHelper.GetDeviceId();

            Initialize();
        }

        public ProfileV1 CurrentProfile
        {
            // The slot is looked up on every access, so changing
            // SettingsManager.CurrentProfileIndex at once redirects every method below that uses
            // CurrentProfile.
            get { return ProfileRecord[SettingsManager.CurrentProfileIndex].Profile; }
        }

        public ProfileRecord CurrentProfileRecord
        {
            get { return ProfileRecord[SettingsManager.CurrentProfileIndex]; }
        }

        public void Initialize()
        {
            foreach (var profileIndex in ProfileRecord.TraverseIndex())
            {
                // Each slot is rebuilt from the settings entry with the same index; only defined
                // records are loaded, and undefined ones stay free for Create.
                ProfileRecord.Set(profileIndex, new ProfileRecord(SettingsManager.Profile[profileIndex], null, profileIndex));

                if (!ProfileRecord[profileIndex].IsUndef())
                {
                    ProfileRecord[profileIndex].Load();
                }
            }

            State = StateType.Initialized;
        }

        /// <summary>
        /// A new profile starts on the first level with only its first sublevel Unlocked and zero
        /// stars, one LevelState per level, no money, every bonus at Level1, both unlocked-level
        /// markers on the first level and empty item and achievement lists.
        /// </summary>
        private static ProfileV1 CreateNewProfilePc(string playerName, string deviceId)
        {
            return new ProfileV1
            {
                PlayerName = playerName,
                DeviceId = deviceId,

                CurrentLevelIndex = SetInfoHelper.LevelSet.MinIndex,

                SublevelStateList = new List<SublevelState>
                {
                    new SublevelState(new LevelNumber(SetInfoHelper.LevelSet.MinIndex,
                        SetInfoHelper.SublevelSet.MinIndex), 0,
                        SublevelStateType.Unlocked)
                },

                LevelStateList = SetInfoHelper.LevelSet.Select(index => new LevelState(index, false)).ToList(),

                Money = 0,

                EyeBonusLevelType = BonusLevelType.Level1,
                AreaBonusLevelType = BonusLevelType.Level1,
                FillBonusLevelType = BonusLevelType.Level1,
                BlastBonusLevelType = BonusLevelType.Level1,
                LifeBonusLevelType = BonusLevelType.Level1,
                UnlockedLevelLogic = SetInfoHelper.LevelSet.MinIndex,
                UnlockedLevelVisual = SetInfoHelper.LevelSet.MinIndex,

                ItemList = new List<Index1<ItemSet>>(),

                AchievementListLogic = new List<Index1<AchievementSet>>(),
                AchievementListVisual = new List<Index1<AchievementSet>>(),
                AchievementListStore = new List<Index1<AchievementSet>>(),

                StoreTextShowed = false,

                GameplayMode = GameplayMode.Unsellected
            };
        }

        /// <summary>
        /// Gives the same field values as CreateNewProfilePc; the sublevel list comes from the
        /// iterator below and is materialised with ToList.
        /// </summary>
        private static ProfileV1 CreateNewProfileMobile(string playerName, string deviceId)
        {
            return new ProfileV1
            {
                PlayerName = playerName,
                DeviceId = deviceId,

                CurrentLevelIndex = SetInfoHelper.LevelSet.MinIndex,

                SublevelStateList = GetNewProfileMobileSublevelStateList().ToList(),

                LevelStateList = SetInfoHelper.LevelSet.Select(index => new LevelState(index, false)).ToList(),

                Money = 0,

                EyeBonusLevelType = BonusLevelType.Level1,
                AreaBonusLevelType = BonusLevelType.Level1,
                FillBonusLevelType = BonusLevelType.Level1,
                BlastBonusLevelType = BonusLevelType.Level1,
                LifeBonusLevelType = BonusLevelType.Level1,
                UnlockedLevelLogic = SetInfoHelper.LevelSet.MinIndex,
                UnlockedLevelVisual = SetInfoHelper.LevelSet.MinIndex,

                ItemList = new List<Index1<ItemSet>>(),

                AchievementListLogic = new List<Index1<AchievementSet>>(),
                AchievementListVisual = new List<Index1<AchievementSet>>(),
                AchievementListStore = new List<Index1<AchievementSet>>(),

                StoreTextShowed = false,

                GameplayMode = GameplayMode.Unsellected
            };
        }

        /// <summary>
        /// Yields exactly one entry: the first sublevel of the first level, zero stars, Unlocked.
        /// </summary>
        private static IEnumerable<SublevelState> GetNewProfileMobileSublevelStateList()
        {
            yield return new SublevelState(new LevelNumber(SetInfoHelper.LevelSet.MinIndex,
                SetInfoHelper.SublevelSet.MinIndex), 0,
                SublevelStateType.Unlocked);
        }

        /// <summary>
        /// All is true on an empty sequence, so both "" and "   " return Empty; a null name throws
        /// from LINQ. The duplicate check is an exact, case-sensitive match against every slot that
        /// holds a profile.
        /// </summary>
        public ProfilePanelGui.CreateProfileResult CheckPlayerName(string playerName)
        {
            if (playerName.All(c => c == ' '))
            {
                return ProfilePanelGui.CreateProfileResult.Empty;
            }

            if (ProfileRecord.Any(r => r.Profile != null && r.Profile.PlayerName == playerName))
            {
                return ProfilePanelGui.CreateProfileResult.ExistName;
            }

            return ProfilePanelGui.CreateProfileResult.Ok;
        }

        /// <summary>
        /// True while at least one slot is free; Create throws when none is, so this should be
        /// checked first.
        /// </summary>
        public bool EnableCreate()
        {
            return ProfileRecord.Any(r => r.IsUndef());
        }

        public void Create(string playerName)
        {
            // Takes the first free slot in the array's enumeration order.
            var profileRecord = ProfileRecord.FirstOrDefault(r => r.IsUndef());
            if (profileRecord != null)
            {
                if (PlatformHelper.IsMobile())
                {
                    profileRecord.Profile = CreateNewProfileMobile(playerName, DeviceId);
                }
                else
                {
                    profileRecord.Profile = CreateNewProfilePc(playerName, DeviceId);
                }
                // The new profile is saved first and then made current, so every later
                // CurrentProfile call goes to it.
                profileRecord.Save();
                SettingsManager.CurrentProfileIndex = profileRecord.Index;
            }
            else
            {
                // Reached only when every slot already holds a profile.
                throw new Exception();
            }
        }

        /// <summary>
        /// Closes the gap left by the removed slot: every slot at or after profileIndex takes the
        /// record of the slot after it, and the last slot is cleared. For example, removing slot 2
        /// of 4 gives 2←3, 3←4 and 4 removed.
        /// </summary>
        public void Remove(Index1<ProfileSet> profileIndex)
        {
            foreach (var i in ProfileRecord.TraverseIndex())
            {
                if (i >= profileIndex)
                {
                    if (i.Equals(ProfileRecord.SetInfo.MaxIndex))
                    {
                        ProfileRecord[i].Remove();
                    }
                    else
                    {
                        ProfileRecord[i].MoveFrom(ProfileRecord[i.Plus(1)]);
                    }
                }
            }

            // Если удаляем текущий профайл, то переходим на самый первый.
            if (SettingsManager.CurrentProfileIndex == profileIndex)
            {
                SettingsManager.CurrentProfileIndex = SetInfoHelper.ProfileSet.MinIndex;
            }
            else if (SettingsManager.CurrentProfileIndex > profileIndex)
            {
                // The current profile has moved down one slot, so the index follows it: current 3,
                // removed 2 → current 2.
                SettingsManager.CurrentProfileIndex = SettingsManager.CurrentProfileIndex.Plus(-1);
            }
        }

        /// <summary>
        /// Overwrites the current slot with a fresh PC-layout profile under a fixed player name,
        /// whatever the platform, and saves it.
        /// </summary>
        public void Reset()
        {
            CurrentProfileRecord.Profile = CreateNewProfilePc("Vasya", DeviceId);
            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// A sublevel with no stored state has never been completed, so it counts as zero stars;
        /// the visual getter below follows the same rule.
        /// </summary>
        public int GetSublevelStarLogic(LevelNumber levelNumber)
        {
            SublevelState sublevelState = GetSublevelState(levelNumber);
            if (sublevelState == null) return 0;
            return sublevelState.StarLogic;
        }

        public int GetSublevelStarVisual(LevelNumber levelNumber)
        {
            SublevelState sublevelState = GetSublevelState(levelNumber);
            if (sublevelState == null) return 0;
            return sublevelState.StarVisual;
        }

        /// <summary>
        /// A missing entry reads as Locked, because entries are only created on demand by
        /// GetOrCreateSublevelState.
        /// </summary>
        public SublevelStateType GetSublevelStateTypeLogic(LevelNumber levelNumber)
        {
            SublevelState sublevelState = GetSublevelState(levelNumber);
            return sublevelState != null ? sublevelState.StateTypeLogic : SublevelStateType.Locked;
        }

        public SublevelStateType GetSublevelStateTypeVisual(LevelNumber levelNumber)
        {
            SublevelState sublevelState = GetSublevelState(levelNumber);
            return sublevelState != null ? sublevelState.StateTypeVisual : SublevelStateType.Locked;
        }

        /// <summary>
        /// Decides from logic state alone whether a sublevel should become playable. Bonus needs
        /// every sublevel up to and including the main index Completed with at least 2 stars.
        /// Puzzle needs the bonus sublevel Completed with at least 2 stars. Main needs the previous
        /// sublevel Completed, except that the first sublevel of any level up to UnlockedLevelLogic
        /// opens at once.
        /// </summary>
        private bool NeedUnlock(LevelNumber levelNumber)
        {
            SublevelType sublevelType = GameplayHelper.GetSublevelType(levelNumber.Sublevel);
            switch (sublevelType)
            {
                case SublevelType.Bonus:
                    return SetInfoHelper.SublevelSet.Where(i => i <= GameplayHelper.MainSubevelIndex).All(index =>
                    {
                        LevelNumber num = new LevelNumber(levelNumber.Level, index);
                        SublevelState state = GetSublevelState(num);
                        return state != null && state.StateTypeLogic == SublevelStateType.Completed && state.StarLogic >= 2;
                    });

                case SublevelType.Puzzle:
                    {
                        SublevelState state = GetSublevelState(new LevelNumber(levelNumber.Level, GameplayHelper.BonusSubevelIndex));
                        return state != null && state.StateTypeLogic == SublevelStateType.Completed && state.StarLogic >= 2;
                    }

                case SublevelType.Main:
                    if (levelNumber.Sublevel == SetInfoHelper.SublevelSet.MinIndex &&
                        levelNumber.Level <= CurrentProfile.UnlockedLevelLogic) return true;
                    var levelNumberPrevios = new LevelNumber(levelNumber.Level, levelNumber.Sublevel.Plus(-1));
                    var state2 = GetSublevelStateTypeLogic(levelNumberPrevios);
                    return state2 == SublevelStateType.Completed;

                default:
                    // Any sublevel type other than Bonus, Puzzle and Main ends up here.
                    throw new ImpossibleCaseException();
            }
        }

        /// <summary>
        /// Adds a Locked, zero-star entry to the current profile when none exists, so the list only
        /// grows on demand. Callers then change the returned object in place and rely on a later
        /// Save.
        /// </summary>
        private SublevelState GetOrCreateSublevelState(LevelNumber levelNumber)
        {
            SublevelState sublevelState = GetSublevelState(levelNumber);

            if (sublevelState == null)
            {
                sublevelState = new SublevelState(levelNumber, 0, SublevelStateType.Locked);
                CurrentProfile.SublevelStateList.Add(sublevelState);
            }

            return sublevelState;
        }

        private SublevelState GetSublevelState(LevelNumber levelNumber)
        {
            // Linear search by LevelNumber.IsEqual; returns null when the sublevel has no entry.
            return CurrentProfile.SublevelStateList.FirstOrDefault(s => s.LevelNumber.IsEqual(levelNumber));
        }

        private LevelState GetLevelState(Index1<LevelSet> levelIndex)
        {
            // Every level gets a LevelState when a profile is created, which is why the callers
            // below use the result without a null check.
            return CurrentProfile.LevelStateList.FirstOrDefault(s => s.LevelIndex.IsEqual(levelIndex));
        }

        /// <summary>
        /// Picks at random among questions not yet shown, from every level up to currentLevelIndex.
        /// Once all of them have been shown, it picks among all questions in that range instead.
        /// </summary>
        public QuestionNumber GetRandomQuestion(Index1<LevelSet> currentLevelIndex)
        {
            var list1 = TraverseQuestion(currentLevelIndex, false).ToList();
            if (list1.Any()) return list1.PeekRandom(Random);

            var list2 = TraverseQuestion(currentLevelIndex, true).ToList();
            return list2.PeekRandom(Random);
        }

        /// <summary>
        /// Lazily yields every question of every level up to currentLevelIndex; with ignoreShowed
        /// false, questions already in that level's shown list are skipped.
        /// </summary>
        public IEnumerable<QuestionNumber> TraverseQuestion(Index1<LevelSet> currentLevelIndex, bool ignoreShowed)
        {
            foreach (var levelIndex in SetInfoHelper.LevelSet)
            {
                if (levelIndex <= currentLevelIndex)
                {
                    var levelState = GetLevelState(levelIndex);
                    foreach (var questionIndex in SetInfoHelper.QuestionSet)
                    {
                        if (ignoreShowed || !levelState.ShowedQuestionList.Contains(questionIndex))
                        {
                            yield return new QuestionNumber(levelIndex, questionIndex);
                        }
                    }
                }
            }
        }

        public bool ItemBuyed(Index1<ItemSet> itemIndex)
        {
            return CurrentProfile.ItemList.Contains(itemIndex);
        }

        public bool AchievementExistLogic(Index1<AchievementSet> achievementIndex)
        {
            return CurrentProfile.AchievementListLogic.Contains(achievementIndex);
        }

        public bool AchievementExistStore(Index1<AchievementSet> achievementIndex)
        {
            return CurrentProfile.AchievementListStore.Contains(achievementIndex);
        }

        /// <summary>
        /// The negation of ItemBuyed: an item needs buying only while its index is absent from
        /// ItemList.
        /// </summary>
        public bool NeedBuyItem(Index1<ItemSet> itemIndex)
        {
            return !CurrentProfile.ItemList.Contains(itemIndex);
        }

        /// <summary>
        /// The item must not be owned yet and the money must cover the database price; for example,
        /// money 100 and price 100 gives true.
        /// </summary>
        public bool CanBuyItem(Index1<ItemSet> itemIndex)
        {
            if (!NeedBuyItem(itemIndex)) return false;

            var itemTab = DataBaseHelper.GetItem(DataBase, itemIndex);

            return CurrentProfile.Money >= itemTab.Price;
        }

        public bool ExistItemToBuy()
        {
            // True when at least one item in the set passes CanBuyItem; the bonus check below does
            // the same with CanUpgradeBonus.
            return SetInfoHelper.ItemSet.Any(CanBuyItem);
        }

        public bool ExistBonusToUpgrade()
        {
            return SetInfoHelper.StoreBonusType.Any(CanUpgradeBonus);
        }

        /// <summary>
        /// A new dictionary filled from the five bonus fields; adding to or changing it does not
        /// touch the profile.
        /// </summary>
        public Dictionary<BonusType, BonusLevelType> GetBonusDictionary()
        {
            Dictionary<BonusType, BonusLevelType> result = new Dictionary<BonusType, BonusLevelType>();

            result.Add(BonusType.Eye, CurrentProfile.EyeBonusLevelType);
            result.Add(BonusType.Area, CurrentProfile.AreaBonusLevelType);
            result.Add(BonusType.Fill, CurrentProfile.FillBonusLevelType);
            result.Add(BonusType.Blast, CurrentProfile.BlastBonusLevelType);
            result.Add(BonusType.Life, CurrentProfile.LifeBonusLevelType);

            return result;
        }

        /// <summary>
        /// Shown only on mobile and only until the unlock-all purchase flag is set.
        /// </summary>
        public bool GetNeedPaywallButton()
        {
            return PlatformHelper.IsMobile() && !SettingsManager.PurchaseUnlockAllLevels.Value;
        }

        /// <summary>
        /// Returns the value that CheckUnlockLevel last stored; the visual getter below returns the
        /// copy made by SyncLockStatus.
        /// </summary>
        public LockStatus GetLockStatusLogic(Index1<LevelSet> levelIndex)
        {
            return GetLevelState(levelIndex).LockStatusLogic;
        }

        public LockStatus GetLockStatusVisual(Index1<LevelSet> levelIndex)
        {
            return GetLevelState(levelIndex).LockStatusVisual;
        }

        /// <summary>
        /// Computed live instead of read from LevelState: a level is LockedByLevel until its main
        /// sublevel is Completed in logic state. On mobile without the purchase, only the single
        /// level equal to MobileLockedLevelIndex reports LockedByPurchase. This differs from
        /// CalcLockStatus, which also locks the last level and every level from that index on.
        /// </summary>
        public LockStatus GetLockStatus2(Index1<LevelSet> levelIndex)
        {
            LockStatus lockStatus = this.GetSublevelStateTypeLogic(new LevelNumber(levelIndex, GameplayHelper.MainSubevelIndex)) == SublevelStateType.Completed ? LockStatus.None : LockStatus.LockedByLevel;
            if (PlatformHelper.IsMobile() && lockStatus == LockStatus.None && levelIndex == GameplayHelper.MobileLockedLevelIndex && !SettingsManager.PurchaseUnlockAllLevels.Value)
            {
                return LockStatus.LockedByPurchase;
            }
            return lockStatus;
        }

        /// <summary>
        /// Returns false once the message has been marked shown; otherwise true only when every
        /// main sublevel of every level is Completed in logic state.
        /// </summary>
        public bool NeedShowMainLevelsComplete()
        {
            if (CurrentProfile.MainLevelCompleteShowed) return false;

            return SetInfoHelper.LevelSet.All(levelIndex => SetInfoHelper.MainSublevelSet.All(sublevelIndex =>
                {
                    var levelNumber = new LevelNumber(levelIndex, sublevelIndex);
                    var state = GetSublevelStateTypeLogic(levelNumber);
                    return state == SublevelStateType.Completed;
                }))
            ;
        }

        /// <summary>
        /// Maps each bonus type to its profile field; SetBonusLevelType below writes the same five
        /// fields.
        /// </summary>
        public BonusLevelType GetBonusLevelType(BonusType bonusType)
        {
            switch (bonusType)
            {
                case BonusType.Eye:
                    return CurrentProfile.EyeBonusLevelType;
                case BonusType.Area:
                    return CurrentProfile.AreaBonusLevelType;
                case BonusType.Fill:
                    return CurrentProfile.FillBonusLevelType;
                case BonusType.Blast:
                    return CurrentProfile.BlastBonusLevelType;
                case BonusType.Life:
                    return CurrentProfile.LifeBonusLevelType;
                default:
                    throw new ImpossibleCaseException();
            }
        }

        public void SetBonusLevelType(BonusType bonusType, BonusLevelType bonusLevelType)
        {
            switch (bonusType)
            {
                case BonusType.Eye:
                    CurrentProfile.EyeBonusLevelType = bonusLevelType;
                    break;
                case BonusType.Area:
                    CurrentProfile.AreaBonusLevelType = bonusLevelType;
                    break;
                case BonusType.Fill:
                    CurrentProfile.FillBonusLevelType = bonusLevelType;
                    break;
                case BonusType.Blast:
                    CurrentProfile.BlastBonusLevelType = bonusLevelType;
                    break;
                case BonusType.Life:
                    CurrentProfile.LifeBonusLevelType = bonusLevelType;
                    break;
                default:
                    throw new ImpossibleCaseException();
            }
        }

        /// <summary>
        /// Perfect means Completed with exactly GameplayHelper.MaxStar logic stars;
        /// CheckAchievement uses this as its only condition.
        /// </summary>
        private bool IsLevelCompletedPerfect(LevelNumber levelNumber)
        {
            var state = GetSublevelState(levelNumber);
            return state != null && state.StarLogic == GameplayHelper.MaxStar && state.StateTypeLogic == SublevelStateType.Completed;
        }

        /// <summary>
        /// Returns the price of the next level: Level1 gives PriceL2 and Level2 gives PriceL3. Any
        /// other level throws, so callers check NeedUpgradeBonus first, as CanUpgradeBonus does.
        /// </summary>
        public int GetBonusUpgradePrice(BonusType bonusType)
        {
            var bonusLevelType = GetBonusLevelType(bonusType);
            if (bonusLevelType == BonusLevelType.Level1)
            {
                return DataBase.GetBonus(bonusType).PriceL2;
            }
            if (bonusLevelType == BonusLevelType.Level2)
            {
                return DataBase.GetBonus(bonusType).PriceL3;
            }
            throw new Exception();
        }

        /// <summary>
        /// Same level-to-next mapping as GetBonusUpgradePrice, returning the sprite of the next
        /// level instead.
        /// </summary>
        public string GetBonusUpgradeSprite(BonusType bonusType)
        {
            var bonusLevelType = GetBonusLevelType(bonusType);
            if (bonusLevelType == BonusLevelType.Level1)
            {
                return DataBase.GetBonus(bonusType).SpriteL2;
            }
            if (bonusLevelType == BonusLevelType.Level2)
            {
                return DataBase.GetBonus(bonusType).SpriteL3;
            }
            throw new Exception();
        }

        /// <summary>
        /// Depends on the enum order of BonusLevelType: any value below Level3 can still go up.
        /// </summary>
        public bool NeedUpgradeBonus(BonusType bonusType)
        {
            var bonusLevelType = GetBonusLevelType(bonusType);
            return bonusLevelType < BonusLevelType.Level3;
        }

        public bool CanUpgradeBonus(BonusType bonusType)
        {
            if (!NeedUpgradeBonus(bonusType)) return false;

            var price = GetBonusUpgradePrice(bonusType);

            return CurrentProfile.Money >= price;
        }

        /// <summary>
        /// The price is read before the level changes, so the charge is for the target level. The
        /// level is then raised to the enum value one above the current one, and the profile is
        /// saved.
        /// </summary>
        public void UpgradeBonus(BonusType bonusType)
        {
            if (!CanUpgradeBonus(bonusType)) throw new Exception("CanUpgradeBonus(bonusType) == false");

            var level = GetBonusLevelType(bonusType);

            var levelUpPrice = GetBonusUpgradePrice(bonusType);

            CurrentProfile.Money -= levelUpPrice;

            SetBonusLevelType(bonusType, level + 1);

            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// When the question is already in its level's shown list, the shown lists of all levels
        /// are cleared first, so a new round starts with only this question marked shown.
        /// </summary>
        public void SetQuestionShowed(QuestionNumber questionNumber)
        {
            var levelState = GetLevelState(questionNumber.LevelIndex);
            if (levelState.ShowedQuestionList.Contains(questionNumber.QuestionIndex))
            {
                foreach (var levelIndex in SetInfoHelper.LevelSet)
                {
                    GetLevelState(levelIndex).ShowedQuestionList.Clear();
                }
            }

            levelState.ShowedQuestionList.Add(questionNumber.QuestionIndex);

            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// This and the two setters below change one profile field and save immediately.
        /// </summary>
        public void SetStoreTextShowed()
        {
            CurrentProfile.StoreTextShowed = true;
            CurrentProfileRecord.Save();
        }

        public void SetMainLevelCompleteShowed()
        {
            CurrentProfile.MainLevelCompleteShowed = true;
            CurrentProfileRecord.Save();
        }

        public void SetGameplayMode(GameplayMode gameplayMode)
        {
            CurrentProfile.GameplayMode = gameplayMode;
            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// Stars only ever go up: a previous 3 with a new 2 keeps 3. Money is paid only when
        /// ExistMoneyReward is true, which it stops being once the state below becomes Completed,
        /// so this check must come before that line.
        /// </summary>
        public void CompleteSublevel(LevelNumber levelNumber, int star)
        {
            var state = GetOrCreateSublevelState(levelNumber);
            if (state.StarLogic < star)
            {
                state.StarLogic = star;
            }

            if (ExistMoneyReward(levelNumber))
            {
                CurrentProfile.Money += DataBaseHelper.GetLevelMoney(DataBase, levelNumber);
            }

            state.StateTypeLogic = SublevelStateType.Completed;

            // Order matters: CheckUnlockLevel updates UnlockedLevelLogic, which NeedUnlock's Main
            // case reads in CheckUnlockSublevel. Achievements are checked last against the updated
            // stars. All of this is kept by the single Save at the end.
            CheckUnlockLevel();
            CheckUnlockSublevel();
            CheckAchievement();

            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// True when the sublevel has no entry or is not yet Completed in logic state, so only the
        /// first completion pays.
        /// </summary>
        public bool ExistMoneyReward(LevelNumber levelNumber)
        {
            SublevelState state = GetSublevelState(levelNumber);
            return state == null || state.StateTypeLogic != SublevelStateType.Completed;
        }

        public int GetCurrentProfileMoney()
        {
            return CurrentProfile.Money;
        }

        /// <summary>
        /// Recomputes LockStatusLogic for every level. Each level whose status is None moves the
        /// candidate to the level after it, so the last such level in iteration decides. For
        /// example, if levels 1 and 2 are None among levels 1..5, the candidate is 3.
        /// UnlockedLevelLogic is only ever raised, never lowered.
        /// </summary>
        private void CheckUnlockLevel()
        {
            var newUnlockedLevelLogic = SetInfoHelper.LevelSet.MinIndex;
            foreach (var levelIndex in SetInfoHelper.LevelSet)
            {
                var nextLevelIndex = levelIndex.Plus(1);
                var lockStatus = CalcLockStatus(levelIndex);
                GetLevelState(levelIndex).LockStatusLogic = lockStatus;
                if (lockStatus == LockStatus.None && nextLevelIndex <= SetInfoHelper.LevelSet.MaxIndex) newUnlockedLevelLogic = nextLevelIndex;
            }

            if (CurrentProfile.UnlockedLevelLogic < newUnlockedLevelLogic)
            {
                CurrentProfile.UnlockedLevelLogic = newUnlockedLevelLogic;
            }
        }

        /// <summary>
        /// CheckUnlockLevel treats None as opening the following level. The last level therefore
        /// always reports LockedByLevel, as does any level whose main sublevel is not Completed. On
        /// mobile without the purchase, every completed level at or after MobileLockedLevelIndex
        /// reports LockedByPurchase.
        /// </summary>
        private LockStatus CalcLockStatus(Index1<LevelSet> levelIndex)
        {
            var completed = GetSublevelStateTypeLogic(new LevelNumber(levelIndex, GameplayHelper.MainSubevelIndex)) ==
                    SublevelStateType.Completed;
            if (!completed || levelIndex == SetInfoHelper.LevelSet.MaxIndex) { return LockStatus.LockedByLevel; }
            if (PlatformHelper.IsMobile() && !SettingsManager.PurchaseUnlockAllLevels.Value && levelIndex >= GameplayHelper.MobileLockedLevelIndex) { return LockStatus.LockedByPurchase; }
            return LockStatus.None;
        }

        /// <summary>
        /// Only moves sublevels from Locked to Unlocked; Completed and Unlocked entries are never
        /// touched, and entries are created when NeedUnlock asks for them.
        /// </summary>
        private void CheckUnlockSublevel()
        {
            // Только параллельная логика
            foreach (var levelIndex in SetInfoHelper.LevelSet)
            {
                foreach (var sublevelIndex in SetInfoHelper.SublevelSet)
                {
                    var levelNumber = new LevelNumber(levelIndex, sublevelIndex);
                    var need = NeedUnlock(levelNumber);
                    if (need)
                    {
                        var sublevelState = GetOrCreateSublevelState(levelNumber);
                        if (sublevelState.StateTypeLogic == SublevelStateType.Locked)
                        {
                            sublevelState.StateTypeLogic = SublevelStateType.Unlocked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes every sublevel with maximum stars and copies each one to visual straight away.
        /// Each CompleteSublevel call saves on its own, and money is added only for sublevels not
        /// already Completed. Both unlocked-level markers are then forced to the last level.
        /// </summary>
        public void CheatCompleteAll()
        {
            foreach (var levelIndex in SetInfoHelper.LevelSet)
            {
                foreach (var sublevelIndex in SetInfoHelper.SublevelSet)
                {
                    var levelNumber = new LevelNumber(levelIndex, sublevelIndex);
                    CompleteSublevel(levelNumber, GameplayHelper.MaxStar);
                    SyncSublevel(levelNumber);
                }
            }

            CurrentProfile.UnlockedLevelLogic = SetInfoHelper.LevelSet.MaxIndex;

            CurrentProfile.UnlockedLevelVisual = SetInfoHelper.LevelSet.MaxIndex;

            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// Grants each achievement not yet held in logic when every level number in its database
        /// record is completed perfectly. A record with an empty level list passes All and is
        /// granted at once. Nothing is ever removed here.
        /// </summary>
        public void CheckAchievement()
        {
            foreach (var achievementIndex in SetInfoHelper.AchievementSet)
            {
                if (!CurrentProfile.AchievementListLogic.Contains(achievementIndex))
                {
                    var record = DataBaseHelper.GetAchievement(DataBase, achievementIndex);

                    if (DataBaseHelper.GetLevelNumberList(record).All(IsLevelCompletedPerfect))
                    {
                        CurrentProfile.AchievementListLogic.Add(achievementIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Copies logic stars and state into the visual fields; when the sublevel has no entry,
        /// nothing is changed or saved.
        /// </summary>
        public void SyncSublevel(LevelNumber levelNumber)
        {
            var sublevelState = GetSublevelState(levelNumber);
            if (sublevelState != null)
            {
                sublevelState.StarVisual = sublevelState.StarLogic;
                sublevelState.StateTypeVisual = sublevelState.StateTypeLogic;
                CurrentProfileRecord.Save();
            }
        }

        /// <summary>
        /// Adds the achievement to the visual list only when it is held in logic and not already
        /// listed; the profile is saved either way. SyncAchievementStore below does the same for
        /// the store list.
        /// </summary>
        public void SyncAchievementVisual(Index1<AchievementSet> achievementIndex)
        {
            if (CurrentProfile.AchievementListLogic.Contains(achievementIndex) &&
                !CurrentProfile.AchievementListVisual.Contains(achievementIndex))
            {
                CurrentProfile.AchievementListVisual.Add(achievementIndex);
            }
            CurrentProfileRecord.Save();
        }

        public void SyncAchievementStore(Index1<AchievementSet> achievementIndex)
        {
            if (CurrentProfile.AchievementListLogic.Contains(achievementIndex) &&
                !CurrentProfile.AchievementListStore.Contains(achievementIndex))
            {
                CurrentProfile.AchievementListStore.Add(achievementIndex);
            }
            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// Copies the lock status that CheckUnlockLevel stored into the visual field of that level.
        /// </summary>
        public void SyncLockStatus(Index1<LevelSet> levelIndex)
        {
            var levelState = GetLevelState(levelIndex);
            levelState.LockStatusVisual = levelState.LockStatusLogic;
            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// Copies UnlockedLevelLogic into UnlockedLevelVisual and saves.
        /// </summary>
        public void SyncUnlockedlevel()
        {
            CurrentProfile.UnlockedLevelVisual = CurrentProfile.UnlockedLevelLogic;
            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// The price is read before the checks; CanBuyItem repeats the ownership test, so the first
        /// throw covers owned items and the second covers too little money.
        /// </summary>
        public void BuyItem(Index1<ItemSet> itemIndex)
        {
            var itemTab = DataBaseHelper.GetItem(DataBase, itemIndex);

            if (!NeedBuyItem(itemIndex))
            {
                throw new Exception("NeedBuyItem(achievementIndex) == false");
            }

            if (!CanBuyItem(itemIndex))
            {
                throw new Exception("CanBuyItem(achievementIndex) == false");
            }

            CurrentProfile.Money -= itemTab.Price;
            CurrentProfile.ItemList.Add(itemIndex);
            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// Stores the chosen level on the profile and saves it.
        /// </summary>
        public void SetCurrentLevelIndex(Index1<LevelSet> levelIndex)
        {
            CurrentProfile.CurrentLevelIndex = levelIndex;
            CurrentProfileRecord.Save();
        }

        /// <summary>
        /// Throws when the purchase flag is already set. CalcLockStatus reads the flag, so the
        /// recomputation below clears LockedByPurchase only because it runs after the flag is set;
        /// visual values stay unchanged until the Sync methods run.
        /// </summary>
        public void IosPurchase()
        {
            if (SettingsManager.PurchaseUnlockAllLevels.Value)
            {
                throw new Exception("SettingsManager.PurchaseUnlockAllLevels.Value == true");
            }

            SettingsManager.PurchaseUnlockAllLevels.Value = true;

            // Вызывать нужно после SettingsManager.PurchaseUnlockAllLevels.Value = true
            CheckUnlockLevel();
            CheckUnlockSublevel();

            CurrentProfileRecord.Save();
        }
    }
}
