/*
 * One bonus row read from XML: Index and prices as invariant-culture integers, Type by BonusType
 * name, and the two sprite attributes as raw strings.
 */
using System.Xml;

namespace DataBaseLib
{
    public class BonusTable : DataBaseTable, IXmlReaderWriter
    {
        public BonusType Type;
        public int PriceL2;
        public int PriceL3;
        public string SpriteL2;
        public string SpriteL3;

        public void ReadXml(XmlElement element)
        {
            Index = XmlHelper.GetInt(element, "Index");
            // Enum.Parse also takes an alias name such as Crate, which yields the value of Money.
            Type = XmlHelper.GetEnum<BonusType>(element, "Type");
            PriceL2 = XmlHelper.GetInt(element, "PriceL2");
            PriceL3 = XmlHelper.GetInt(element, "PriceL3");
            SpriteL2 = element.GetAttribute("SpriteL2");
            SpriteL3 = element.GetAttribute("SpriteL3");
        }
    }
}
