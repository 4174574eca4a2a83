/*
 * A question row read from XML. LevelTable.GetQuestionTableList finds it through its Level field.
 */
using System.Linq;
using System.Xml;

namespace DataBaseLib
{
    // a question of a level; answer 0 is the right one
    public class QuestionTable : DataBaseTable, IXmlReaderWriter
    {
        public int Level;
        public int Question;
        public int[] AnswerList;

        public void ReadXml(XmlElement element)
        {
            Index = XmlHelper.GetInt(element, "Index");
            Level = XmlHelper.GetInt(element, "Level");
            Question = XmlHelper.GetInt(element, "Question");
            // AnswerList holds space-separated text indexes, so "12 15 9" becomes [12, 15, 9].
            // This int.Parse uses the current culture.
            AnswerList = XmlHelper.GetList(element, "AnswerList").Select(int.Parse).ToArray();
        }

        public string GetQuestion()
        {
            return GetText(Question);
        }

        public string GetAnswer(int internalAnswerIndex)
        {
            // Throws IndexOutOfRangeException for an index past the end of the list.
            return GetText(AnswerList[internalAnswerIndex]);
        }
    }
}
