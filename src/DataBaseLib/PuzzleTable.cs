/*
 * One puzzle row read from XML, keyed by the Index of its level, which is the key
 * LevelTable.GetPuzzleTable looks up. Every attribute must be present: XmlElement.GetAttribute
 * returns an empty string for an absent one, and int.Parse or Enum.Parse then throws.
 */
using System.Xml;

namespace DataBaseLib
{
    public class PuzzleTable : DataBaseTable, IXmlReaderWriter
    {
        public PuzzleType PuzzleType;
        public int Row;
        public int Column;
        public int Puzzle2ImageCount;
        public int Puzzle2MatchCount;
        public int Puzzle4HoleCount;

        public void ReadXml(XmlElement element)
        {
            Index = XmlHelper.GetInt(element, "Index");
            PuzzleType = XmlHelper.GetEnum<PuzzleType>(element, "PuzzleType");
            Row = XmlHelper.GetInt(element, "Row");
            Column = XmlHelper.GetInt(element, "Column");
            Puzzle2ImageCount = XmlHelper.GetInt(element, "Puzzle2ImageCount");
            Puzzle2MatchCount = XmlHelper.GetInt(element, "Puzzle2MatchCount");
            Puzzle4HoleCount = XmlHelper.GetInt(element, "Puzzle4HoleCount");
        }
    }
}
