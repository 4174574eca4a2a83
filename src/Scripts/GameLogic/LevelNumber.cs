/*
 * Identifies a sublevel by a level index and a sublevel index, and round-trips through a
 * dictionary. Serialize writes each index's raw Value, and Deserialize reads it back through
 * Index1.Convert under the same keys. Compare passes both instances to CompareHelper.CompareList
 * with the level comparer first and the sublevel comparer second.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using MiniJSON;
using Utils;

namespace GameLogic
{
    public class LevelNumber : IDeserializable, ISerializable, ICompare<LevelNumber>
    {
        private const string LevelParam = "level";
        private const string SublevelParam = "sublevel";

        public Index1<LevelSet> Level;

        public Index1<SublevelSet> Sublevel;

        public LevelNumber() {}

        public LevelNumber(Index1<LevelSet> level, Index1<SublevelSet> sublevel)
        {
            Level = level;
            Sublevel = sublevel;
        }

        public void Deserialize(Dictionary<string, object> dict) {
            MiniJsonHelper.Deserialize(dict, ref Level, LevelParam, Index1<LevelSet>.Convert);
            MiniJsonHelper.Deserialize(dict, ref Sublevel, SublevelParam, Index1<SublevelSet>.Convert);
        }

        public void Serialize(Dictionary<string, object> dict) {
            // Only the number is written here; Deserialize rebuilds the Index1 from it, so both
            // sides must keep using Value and Convert.
            dict.Add(LevelParam, Level.Value);
            dict.Add(SublevelParam, Sublevel.Value);
        }

        public CompareResult Compare(LevelNumber other) {
            // The order of the comparer arguments matters: CompareLevel comes before
            // CompareSublevel.
            return CompareHelper.CompareList(this, other, CompareLevel, CompareSublevel);
        }

        private static CompareResult CompareLevel(LevelNumber ln1, LevelNumber ln2) {
            return ln1.Level.Compare(ln2.Level);
        }

        private static CompareResult CompareSublevel(LevelNumber ln1, LevelNumber ln2) {
            return ln1.Sublevel.Compare(ln2.Sublevel);
        }
    }
}
