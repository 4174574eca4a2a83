/*
 * Holds one level's saved progress: its index, the questions already shown and two lock statuses.
 * It converts to and from a string-keyed dictionary. Serialize and Deserialize both branch on
 * PlatformHelper.IsMobile(). The mobile branch converts indices with Index1's own Convert and
 * Serialize, and the other branch uses the generic ConvertType and SerializeType helpers. The lock
 * statuses are written and read as integers on both branches.
 */
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using MiniJSON;
using Utils;

namespace GameLogic
{
    public class LevelState : IDeserializable, ISerializable
    {
        /// <summary>
        /// These keys are shared by Serialize and Deserialize, so renaming one stops previously
        /// written dictionaries from filling that field.
        /// </summary>
        private const string LevelIndexParam = "levelIndex";
        private const string ShowedQuestionListParam = "showedQuestionList";

        private const string LockStatusLogicParam = "lockStatusLogic";
        private const string LockStatusVisualParam = "lockStatusVisual";

        public Index1<LevelSet> LevelIndex;

        public List<Index1<QuestionSet>> ShowedQuestionList;

        /// <summary>
        /// Logic and visual statuses are stored separately, although the two-argument constructor
        /// sets both from the same flag.
        /// </summary>
        public LockStatus LockStatusLogic;
        public LockStatus LockStatusVisual;

        /// <summary>
        /// Only the list is created here, so it is not null before Deserialize runs; the index and
        /// both statuses keep their default values.
        /// </summary>
        public LevelState() {
            ShowedQuestionList = new List<Index1<QuestionSet>>();
        }

        /// <summary>
        /// With unlocked true, both statuses start as Unlocked; with false, both start as Locked.
        /// </summary>
        public LevelState(Index1<LevelSet> levelIndex, bool unlocked){
            LevelIndex = levelIndex;
            ShowedQuestionList = new List<Index1<QuestionSet>>();

            LockStatusLogic = unlocked ? LockStatus.Unlocked : LockStatus.Locked;
            LockStatusVisual = unlocked ? LockStatus.Unlocked : LockStatus.Locked;
        }

        public void Deserialize(Dictionary<string, object> dict) {
            // Each branch here must pair with the same branch in Serialize, because the two
            // branches use different converters for the index values.
            if(PlatformHelper.IsMobile()) {
                MiniJsonHelper.Deserialize(dict, ref LevelIndex, LevelIndexParam, Index1<LevelSet>.Convert);
                MiniJsonHelper.Deserialize(dict, ref ShowedQuestionList, ShowedQuestionListParam, MiniJsonHelper.ConvertList(Index1<QuestionSet>.Convert));

                // The enum is stored as its integer value and cast back here, so reordering
                // LockStatus members changes what saved numbers mean.
                MiniJsonHelper.Deserialize(dict, ref LockStatusLogic, LockStatusLogicParam, MiniJsonHelper.ConvertEnum<LockStatus>(i => (LockStatus)i));
                MiniJsonHelper.Deserialize(dict, ref LockStatusVisual, LockStatusVisualParam, MiniJsonHelper.ConvertEnum<LockStatus>(i => (LockStatus)i));
            } else {
                MiniJsonHelper.Deserialize(dict, ref LevelIndex, LevelIndexParam, MiniJsonHelper.ConvertType<Index1<LevelSet>>);
                MiniJsonHelper.Deserialize(dict, ref ShowedQuestionList, ShowedQuestionListParam, MiniJsonHelper.ConvertList(MiniJsonHelper.ConvertType<Index1<QuestionSet>>));

                MiniJsonHelper.Deserialize(dict, ref LockStatusLogic, LockStatusLogicParam, MiniJsonHelper.ConvertEnum<LockStatus>(i => (LockStatus)i));
                MiniJsonHelper.Deserialize(dict, ref LockStatusVisual, LockStatusVisualParam, MiniJsonHelper.ConvertEnum<LockStatus>(i => (LockStatus)i));
            }
        }

        public void Serialize(Dictionary<string, object> dict) {
            if(PlatformHelper.IsMobile()) {
                dict.Add(LevelIndexParam, LevelIndex, Index1<LevelSet>.Serialize);
                dict.Add(ShowedQuestionListParam, ShowedQuestionList, MiniJsonHelper.SerializeList(Index1<QuestionSet>.Serialize));

                // These integer casts are identical in both branches, so only the index fields
                // differ between platforms.
                dict.Add(LockStatusLogicParam, (int)LockStatusLogic);
                dict.Add(LockStatusVisualParam, (int)LockStatusVisual);
            } else {
                dict.Add(LevelIndexParam, LevelIndex, MiniJsonHelper.SerializeType<Index1<LevelSet>>);
                dict.Add(ShowedQuestionListParam, ShowedQuestionList, MiniJsonHelper.SerializeList<Index1<QuestionSet>, Dictionary<string, object>>(MiniJsonHelper.SerializeType<Index1<QuestionSet>>));

                dict.Add(LockStatusLogicParam, (int)LockStatusLogic);
                dict.Add(LockStatusVisualParam, (int)LockStatusVisual);
            }
        }
    }
}
