/*
 * One achievement row read from an XML Row element. ReadXml fills each field from the attribute of
 * the same name. The caption, condition and result getters turn the stored text indexes into text
 * through the database set when a DataBase was last constructed, so that database's
 * LocalizedTextTable needs a row for each index.
 */
using System.Collections.Generic;
using System.Xml;

namespace DataBaseLib
{
    public class AchievementTable : DataBaseTable, IXmlReaderWriter
    {
        public string GameObjectName;
        public string ColliderGameObjectName;
        public float ShiftY;
        // "LLSS...": level, sublevel + 1, then unused characters
        public IEnumerable<string> LevelKeyList;
        public int Caption;
        public int Condition;
        public int Result;

        public void ReadXml(XmlElement element)
        {
            Index = XmlHelper.GetInt(element, "Index");
            GameObjectName = element.GetAttribute("GameObjectName");
            ColliderGameObjectName = element.GetAttribute("ColliderGameObjectName");
            ShiftY = XmlHelper.GetFloat(element, "ShiftY");
            // Split on spaces with empty entries dropped, so an empty or absent attribute gives an
            // empty list.
            LevelKeyList = XmlHelper.GetList(element, "LevelKeyList");
            Caption = XmlHelper.GetInt(element, "Caption");
            Condition = XmlHelper.GetInt(element, "Condition");
            Result = XmlHelper.GetInt(element, "Result");
        }

        public string GetCaption()
        {
            return GetText(Caption);
        }

        public string GetCondition()
        {
            return GetText(Condition);
        }

        public string GetResult()
        {
            return GetText(Result);
        }
    }
}
