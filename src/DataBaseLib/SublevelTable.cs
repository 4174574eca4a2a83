/*
 * One sublevel row read from XML: Index, Money and Coin, each parsed as an invariant-culture
 * integer.
 */
using System.Xml;

namespace DataBaseLib
{
    public class SublevelTable : DataBaseTable, IXmlReaderWriter
    {
        public int Money;
        public int Coin;

        public void ReadXml(XmlElement element)
        {
            Index = XmlHelper.GetInt(element, "Index");
            Money = XmlHelper.GetInt(element, "Money");
            Coin = XmlHelper.GetInt(element, "Coin");
        }
    }
}
