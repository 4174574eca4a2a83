/*
 * One level row read from XML. Its getters reach into the shared database for the caption and
 * description texts by index, for the puzzle row that shares the level's Index, and for the
 * level's questions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DataBaseLib
{
    public class LevelTable : DataBaseTable, IXmlReaderWriter
    {
        public int MoneyMain;
        public int MoneyBonus;
        public int MoneyPuzzle;
        public int Caption;
        public int Description;

        public void ReadXml(XmlElement element)
        {
            Index = XmlHelper.GetInt(element, "Index");
            MoneyMain = XmlHelper.GetInt(element, "MoneyMain");
            MoneyBonus = XmlHelper.GetInt(element, "MoneyBonus");
            MoneyPuzzle = XmlHelper.GetInt(element, "MoneyPuzzle");
            Caption = XmlHelper.GetInt(element, "Caption");
            Description = XmlHelper.GetInt(element, "Description");
        }

        public string GetCaption()
        {
            return GetText(Caption);
        }

        public string GetDescription()
        {
            return GetText(Description);
        }

        // the puzzle row has the level's index
        public PuzzleTable GetPuzzleTable()
        {
            // Throws KeyNotFoundException if no puzzle row has this Index.
            return DataBase.PuzzleTable[Index];
        }

        public IEnumerable<QuestionTable> GetQuestionTableList()
        {
            // Every call filters all questions by Level and orders them by question Index. The
            // result is evaluated lazily, so questions added later still show up when it is
            // enumerated. A level with no questions gives an empty sequence.
            return DataBase.QuestionTable.Values.Where(questionTable => questionTable.Level == Index).OrderBy(questionTable => questionTable.Index);
        }
    }
}
