using System.Xml;

namespace DataBaseLib
{
    // a row keyed by Name (a LocalizedTextType) or, for table texts, by Index
    public class LocalizedTextTable : DataBaseTable, IXmlReaderWriter
    {
        public string Text;

        public void ReadXml(XmlElement element)
        {
            Index = element.HasAttribute("Name")
                ? (int)XmlHelper.GetEnum<LocalizedTextType>(element, "Name")
                : XmlHelper.GetInt(element, "Index");
            Text = element.GetAttribute("Text");
        }
    }
}
