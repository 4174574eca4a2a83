/*
 * One shop item row read from XML: Index, Price and Caption as invariant-culture integers, Type by
 * ItemType name, and the sprite and object names as raw strings.
 */
using System.Xml;

namespace DataBaseLib
{
    public class ItemTable : DataBaseTable, IXmlReaderWriter
    {
        public ItemType Type;
        public int Price;
        public string Sprite;
        public string GameObjectName;
        public int Caption;

        public void ReadXml(XmlElement element)
        {
            Index = XmlHelper.GetInt(element, "Index");
            Type = XmlHelper.GetEnum<ItemType>(element, "Type");
            Price = XmlHelper.GetInt(element, "Price");
            Sprite = element.GetAttribute("Sprite");
            GameObjectName = element.GetAttribute("GameObjectName");
            Caption = XmlHelper.GetInt(element, "Caption");
        }

        public string GetCaption()
        {
            // Caption is a text index resolved through the shared database's LocalizedTextTable.
            // An index with no row throws.
            return GetText(Caption);
        }
    }
}
