/*
 * Holds each table as a dictionary from row Index to row and serves lookups on them. The
 * constructor registers itself as the database every row reads its texts from, and then loads the
 * level, sublevel, bonus and question files through LoadOther if asked. The other tables,
 * LocalizedTextTable among them, start empty and are public so rows can be added to them. Numbers
 * are formatted with the thousands separator set by SetNumberSplitterType.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataBaseLib.Entities;

namespace DataBaseLib
{
    public class DataBase
    {
        public readonly Dictionary<int, LevelTable> LevelTable = new Dictionary<int, LevelTable>();
        public readonly Dictionary<int, SublevelTable> SublevelTable = new Dictionary<int, SublevelTable>();
        public readonly Dictionary<int, BonusTable> BonusTable = new Dictionary<int, BonusTable>();
        public readonly Dictionary<int, QuestionTable> QuestionTable = new Dictionary<int, QuestionTable>();
        public readonly Dictionary<int, AchievementTable> AchievementTable = new Dictionary<int, AchievementTable>();
        public readonly Dictionary<int, ItemTable> ItemTable = new Dictionary<int, ItemTable>();
        public readonly Dictionary<int, PuzzleTable> PuzzleTable = new Dictionary<int, PuzzleTable>();
        public readonly Dictionary<int, LocalizedTextTable> LocalizedTextTable = new Dictionary<int, LocalizedTextTable>();
        /// <summary>
        /// Comma leaves the invariant-culture output of GetLocalizedNumber unchanged.
        /// </summary>
        private NumberSplitterType NumberSplitterType = NumberSplitterType.Comma;

        public DataBase(string path, IResourceLoader resourceLoader, bool loadTables)
        {
            // This field is static, so each new DataBase overwrites it, and rows then resolve
            // their texts through the one constructed most recently.
            DataBaseTable.DataBase = this;
            if (loadTables)
            {
                LoadOther(path, resourceLoader);
            }
        }

        // loads the level, sublevel, bonus and question tables from path, over the rows already loaded
        public void LoadOther(string path, IResourceLoader resourceLoader)
        {
            // Each file path is path plus the file name with no separator, so a folder path needs
            // its trailing separator.
            XmlHelper.LoadFromXml(LevelTable, resourceLoader.ReadAllText(path + TableFileName.Level));
            XmlHelper.LoadFromXml(SublevelTable, resourceLoader.ReadAllText(path + TableFileName.Sublevel));
            XmlHelper.LoadFromXml(BonusTable, resourceLoader.ReadAllText(path + TableFileName.Bonus));
            XmlHelper.LoadFromXml(QuestionTable, resourceLoader.ReadAllText(path + TableFileName.Question));
        }

        public LevelTable GetLevel(int levelIndex)
        {
            // Throws KeyNotFoundException for an index with no row.
            return LevelTable[levelIndex];
        }

        public BonusTable GetBonus(BonusType type)
        {
            // Takes the first match in dictionary order, and throws InvalidOperationException when
            // no bonus row has this type.
            return BonusTable.Values.First(bonusTable => bonusTable.Type == type);
        }

        public string GetLocalizedText(LocalizedTextType type)
        {
            return GetLocalizedText((int)type);
        }

        internal string GetLocalizedText(int textIndex)
        {
            return LocalizedTextTable[textIndex].Text;
        }

        public void SetNumberSplitterType(NumberSplitterType type)
        {
            NumberSplitterType = type;
        }

        // 1234567 as "1,234,567", "1.234.567" or "1 234 567"
        public string GetLocalizedNumber(int number)
        {
            // The "#,0" format groups thousands with commas under the invariant culture: 0 gives
            // "0" and -1234 gives "-1,234".
            string text = number.ToString("#,0", CultureInfo.InvariantCulture);
            switch (NumberSplitterType)
            {
                case NumberSplitterType.Dot:
                    // Only group separators are replaced, because the format has no decimal part.
                    return text.Replace(",", ".");
                case NumberSplitterType.Space:
                    return text.Replace(",", " ");
                default:
                    return text;
            }
        }
    }
}
