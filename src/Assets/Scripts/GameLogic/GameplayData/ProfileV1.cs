/*
 * Converts a player profile to and from the string-keyed dictionaries that MiniJSON reads and
 * writes. Deserialize and Serialize walk the same fields under the same key constants, and each
 * pairs a field with a matching converter. Strings, ints and bools are stored directly, enums as
 * their int value, and level and sublevel states as nested objects through MiniJsonHelper.
 * Unlocked levels, items and achievements change format with PlatformHelper.IsMobile(), so the two
 * methods must keep their branches in step for saved data to load back.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace GameLogic {
    /// <summary>
    /// Holds one player's saved progress as public fields, filled by Deserialize and written out by
    /// Serialize.
    /// </summary>
    public class ProfileV1 : IDeserializable, ISerializable {
        /// <summary>
        /// These strings are the keys in the saved data, so changing one stops existing saves from
        /// loading that field. Each key is used once in Deserialize and once in Serialize.
        /// </summary>
        private const string PlayerNameParam = "playerName";
        private const string DeviceIdParam = "deviceId";
        private const string CurrentLevelIndexParam = "currentLevelIndex";
        private const string SublevelStateListParam = "sublevelStateList";
        private const string LevelStateListParam = "levelStateList";
        private const string EyeBonusLevelTypeParam = "eyeBonusLevelType";
        private const string AreaBonusLevelTypeParam = "areaBonusLevelType";
        private const string FillBonusLevelTypeParam = "fillBonusLevelType";
        private const string BlastBonusLevelTypeParam = "blastBonusLevelType";
        /// <summary>
        /// Unlike the other keys, this value starts with a capital letter. Existing saves store it
        /// exactly as written, so the case must stay as it is.
        /// </summary>
        private const string LifeBonusLevelTypeParam = "LifeBonusLevelType";
        private const string MoneyParam = "money";
        private const string UnlockedLevelLogicParam = "unlockedLevelLogic";
        private const string UnlockedLevelVisualParam = "unlockedLevelVisual";
        private const string ItemListParam = "itemList";
        private const string AchievementListLogicParam = "achievementListLogic";
        private const string AchievementListVisualParam = "achievementListVisual";
        private const string AchievementListStoreParam = "achievementListStore";
        private const string StoreTextShowedParam = "storeTextShowed";
        private const string MainLevelCompleteShowedParam = "mainLevelCompleteShowed";
        private const string GameplayModeParam = "gameplayMode";

        public string PlayerName;
        public string DeviceId;
        /// <summary>
        /// CurrentLevelIndex goes through Index1's own Convert and Serialize on every platform,
        /// unlike the unlocked-level fields below.
        /// </summary>
        public Index1<LevelSet> CurrentLevelIndex;
        public List<SublevelState> SublevelStateList;
        public List<LevelState> LevelStateList;
        
        /// <summary>
        /// The five bonus level types are saved as plain ints and cast back to the enum on load.
        /// </summary>
        public BonusLevelType EyeBonusLevelType;
        public BonusLevelType AreaBonusLevelType;
        public BonusLevelType FillBonusLevelType;
        public BonusLevelType BlastBonusLevelType;
        public BonusLevelType LifeBonusLevelType;
        
        public int Money;
        /// <summary>
        /// UnlockedLevelLogic and UnlockedLevelVisual, like the item and achievement lists, use a
        /// storage format that depends on the platform.
        /// </summary>
        public Index1<LevelSet> UnlockedLevelLogic;
        public Index1<LevelSet> UnlockedLevelVisual;
        public List<Index1<ItemSet>> ItemList;
        public List<Index1<AchievementSet>> AchievementListLogic;
        public List<Index1<AchievementSet>> AchievementListVisual;
        public List<Index1<AchievementSet>> AchievementListStore;
        public bool StoreTextShowed;
        public bool MainLevelCompleteShowed;

        public GameplayMode GameplayMode;

        /// <summary>
        /// Fills the fields from a parsed MiniJSON dictionary, one key at a time, through the
        /// dict.Deserialize extension with a converter for each field.
        /// </summary>
        public void Deserialize(Dictionary<string, object> dict) {
            dict.Deserialize(ref PlayerName, PlayerNameParam, MiniJsonHelper.ConvertString);
            dict.Deserialize(ref DeviceId, DeviceIdParam, MiniJsonHelper.ConvertString);
            dict.Deserialize(ref CurrentLevelIndex, CurrentLevelIndexParam, Index1<LevelSet>.Convert);
            // The list converters are built by wrapping an element converter. For example,
            // ConvertList<SublevelState>(ConvertType<SublevelState>) converts each element of the
            // stored list as a SublevelState.
            dict.Deserialize(ref SublevelStateList, SublevelStateListParam, MiniJsonHelper.ConvertList<SublevelState>(MiniJsonHelper.ConvertType<SublevelState>));
            dict.Deserialize(ref LevelStateList, LevelStateListParam, MiniJsonHelper.ConvertList<LevelState>(MiniJsonHelper.ConvertType<LevelState>));
            
            // The lambda casts the stored number straight to BonusLevelType. A C# enum cast
            // accepts any int, so a number with no named member still yields a value of the enum
            // type.
            dict.Deserialize(ref EyeBonusLevelType, EyeBonusLevelTypeParam, MiniJsonHelper.ConvertEnum<BonusLevelType>((i) => (BonusLevelType)i));
            dict.Deserialize(ref AreaBonusLevelType, AreaBonusLevelTypeParam, MiniJsonHelper.ConvertEnum<BonusLevelType>((i) => (BonusLevelType)i));
            dict.Deserialize(ref FillBonusLevelType, FillBonusLevelTypeParam, MiniJsonHelper.ConvertEnum<BonusLevelType>((i) => (BonusLevelType)i));
            dict.Deserialize(ref BlastBonusLevelType, BlastBonusLevelTypeParam, MiniJsonHelper.ConvertEnum<BonusLevelType>((i) => (BonusLevelType)i));
            dict.Deserialize(ref LifeBonusLevelType, LifeBonusLevelTypeParam, MiniJsonHelper.ConvertEnum<BonusLevelType>((i) => (BonusLevelType)i));
            
            dict.Deserialize(ref Money, MoneyParam, MiniJsonHelper.ConvertInt);

            // On mobile, the Index1 values are read with Index1's own Convert; elsewhere they are
            // read with ConvertType. Data saved under one branch has the shape expected by that
            // branch's reader.
            if (PlatformHelper.IsMobile()) {
                dict.Deserialize(ref UnlockedLevelLogic, UnlockedLevelLogicParam, Index1<LevelSet>.Convert);
                dict.Deserialize(ref UnlockedLevelVisual, UnlockedLevelVisualParam, Index1<LevelSet>.Convert);
                // The mobile lists pair with Serialize's SerializeList<Index1<ItemSet>, int>, so
                // each stored element is an int converted back through Index1<ItemSet>.Convert.
                dict.Deserialize(ref ItemList, ItemListParam, MiniJsonHelper.ConvertList<Index1<ItemSet>>(Index1<ItemSet>.Convert));
                dict.Deserialize(ref AchievementListLogic, AchievementListLogicParam, MiniJsonHelper.ConvertList<Index1<AchievementSet>>(Index1<AchievementSet>.Convert));
                dict.Deserialize(ref AchievementListVisual, AchievementListVisualParam, MiniJsonHelper.ConvertList<Index1<AchievementSet>>(Index1<AchievementSet>.Convert));
                dict.Deserialize(ref AchievementListStore, AchievementListStoreParam, MiniJsonHelper.ConvertList<Index1<AchievementSet>>(Index1<AchievementSet>.Convert));
            }
            else {
                // The non-mobile branch reads each Index1 as a nested object, matching the
                // SerializeType calls in Serialize's else branch.
                dict.Deserialize(ref UnlockedLevelLogic, UnlockedLevelLogicParam, MiniJsonHelper.ConvertType<Index1<LevelSet>>);
                dict.Deserialize(ref UnlockedLevelVisual, UnlockedLevelVisualParam, MiniJsonHelper.ConvertType<Index1<LevelSet>>);
                dict.Deserialize(ref ItemList, ItemListParam, MiniJsonHelper.ConvertList<Index1<ItemSet>>(MiniJsonHelper.ConvertType<Index1<ItemSet>>));
                dict.Deserialize(ref AchievementListLogic, AchievementListLogicParam, MiniJsonHelper.ConvertList<Index1<AchievementSet>>(MiniJsonHelper.ConvertType<Index1<AchievementSet>>));
                dict.Deserialize(ref AchievementListVisual, AchievementListVisualParam, MiniJsonHelper.ConvertList<Index1<AchievementSet>>(MiniJsonHelper.ConvertType<Index1<AchievementSet>>));
                dict.Deserialize(ref AchievementListStore, AchievementListStoreParam, MiniJsonHelper.ConvertList<Index1<AchievementSet>>(MiniJsonHelper.ConvertType<Index1<AchievementSet>>));
            }
            
            dict.Deserialize(ref StoreTextShowed, StoreTextShowedParam, MiniJsonHelper.ConvertBool);
            dict.Deserialize(ref MainLevelCompleteShowed, MainLevelCompleteShowedParam, MiniJsonHelper.ConvertBool);

            // This is the only read given a value beyond the converter: GameplayMode.Story.
            dict.Deserialize(ref GameplayMode, GameplayModeParam, MiniJsonHelper.ConvertEnum<GameplayMode>((i) => (GameplayMode)i), GameplayMode.Story);
        }

        /// <summary>
        /// Writes every field into the given dictionary under the same keys Deserialize reads. The
        /// two-argument Add calls are Dictionary.Add, which throws if a key is already present, so
        /// the dictionary must not already contain these keys. Calling Serialize twice on one
        /// dictionary throws at the PlayerName key.
        /// </summary>
        public void Serialize(Dictionary<string, object> dict) {
            dict.Add(PlayerNameParam, PlayerName);
            dict.Add(DeviceIdParam, DeviceId);
            dict.Add(CurrentLevelIndexParam, CurrentLevelIndex, Index1<LevelSet>.Serialize);
            // The state lists are written as lists of dictionaries, one per element, through
            // SerializeType, which mirrors ConvertType in Deserialize.
            dict.Add(SublevelStateListParam, SublevelStateList, MiniJsonHelper.SerializeList<SublevelState, Dictionary<string, object>>(MiniJsonHelper.SerializeType<SublevelState>));
            dict.Add(LevelStateListParam, LevelStateList, MiniJsonHelper.SerializeList<LevelState, Dictionary<string, object>>(MiniJsonHelper.SerializeType<LevelState>));
            
            // The enums are cast to int so the saved form is a number. The enum's member values
            // must stay fixed, or old saves will load as different types.
            dict.Add(EyeBonusLevelTypeParam, (int)EyeBonusLevelType);
            dict.Add(AreaBonusLevelTypeParam, (int)AreaBonusLevelType);
            dict.Add(FillBonusLevelTypeParam, (int) FillBonusLevelType);
            dict.Add(BlastBonusLevelTypeParam, (int)BlastBonusLevelType);
            dict.Add(LifeBonusLevelTypeParam, (int)LifeBonusLevelType);

            dict.Add(MoneyParam, Money);

            // This branch must test the same condition as the one in Deserialize, because the two
            // branches write different shapes. The mobile branch writes list elements as ints and
            // the other writes them as dictionaries.
            if (PlatformHelper.IsMobile()) {
                dict.Add(UnlockedLevelLogicParam, UnlockedLevelLogic, Index1<LevelSet>.Serialize);
                dict.Add(UnlockedLevelVisualParam, UnlockedLevelVisual, Index1<LevelSet>.Serialize);
                // SerializeList<Index1<ItemSet>, int> turns each item index into an int through
                // Index1<ItemSet>.Serialize. Deserialize reads these back with
                // Index1<ItemSet>.Convert.
                dict.Add(ItemListParam, ItemList, MiniJsonHelper.SerializeList<Index1<ItemSet>, int>(Index1<ItemSet>.Serialize));
                dict.Add(AchievementListLogicParam, AchievementListLogic, MiniJsonHelper.SerializeList<Index1<AchievementSet>, int>(Index1<AchievementSet>.Serialize));
                dict.Add(AchievementListVisualParam, AchievementListVisual, MiniJsonHelper.SerializeList<Index1<AchievementSet>, int>(Index1<AchievementSet>.Serialize));
                dict.Add(AchievementListStoreParam, AchievementListStore, MiniJsonHelper.SerializeList<Index1<AchievementSet>, int>(Index1<AchievementSet>.Serialize));
            }
            else {
                // Outside mobile, each Index1 is written as a nested dictionary through
                // SerializeType.
                dict.Add(UnlockedLevelLogicParam, UnlockedLevelLogic, MiniJsonHelper.SerializeType<Index1<LevelSet>>);
                dict.Add(UnlockedLevelVisualParam, UnlockedLevelVisual, MiniJsonHelper.SerializeType<Index1<LevelSet>>);
                dict.Add(ItemListParam, ItemList, MiniJsonHelper.SerializeList<Index1<ItemSet>, Dictionary<string, object>>(MiniJsonHelper.SerializeType<Index1<ItemSet>>));
                dict.Add(AchievementListLogicParam, AchievementListLogic, MiniJsonHelper.SerializeList<Index1<AchievementSet>, Dictionary<string, object>>(MiniJsonHelper.SerializeType<Index1<AchievementSet>>));
                dict.Add(AchievementListVisualParam, AchievementListVisual, MiniJsonHelper.SerializeList<Index1<AchievementSet>, Dictionary<string, object>>(MiniJsonHelper.SerializeType<Index1<AchievementSet>>));
                dict.Add(AchievementListStoreParam, AchievementListStore, MiniJsonHelper.SerializeList<Index1<AchievementSet>, Dictionary<string, object>>(MiniJsonHelper.SerializeType<Index1<AchievementSet>>));
            }
            
            dict.Add(StoreTextShowedParam, StoreTextShowed);
            dict.Add(MainLevelCompleteShowedParam, MainLevelCompleteShowed);
            
            // GameplayMode is stored as its int value and cast back on load, like the bonus level
            // types.
            dict.Add(GameplayModeParam, (int)GameplayMode);
        }
    }
}
