/*
 * Parsing helpers shared by all table rows. LoadFromXml turns a table file into rows, and the Get
 * methods each read one attribute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace DataBaseLib
{
    public static class XmlHelper
    {
        // reads <Table><Row .../>...</Table>; adds or overwrites rows by Index
        public static void LoadFromXml<T>(Dictionary<int, T> table, string xmlText) where T : DataBaseTable, IXmlReaderWriter
        {
            var document = new XmlDocument();
            document.LoadXml(xmlText);
            // Only the direct Row children of the root element are read.
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Row"))
            {
                // T needs a public parameterless constructor. The dictionary key is read only
                // after ReadXml has set Index.
                var row = (T)Activator.CreateInstance(typeof(T));
                row.ReadXml(element);
                table[row.Index] = row;
            }
        }

        public static int GetInt(XmlElement element, string name)
        {
            // Invariant culture makes numbers parse the same on every device locale. An absent
            // attribute reads as an empty string and throws FormatException.
            return int.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        public static float GetFloat(XmlElement element, string name)
        {
            return float.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        public static T GetEnum<T>(XmlElement element, string name) where T : struct
        {
            // The name match is case-sensitive. A numeric string also parses, even one that no
            // member has.
            return Enum.Parse<T>(element.GetAttribute(name));
        }

        public static string[] GetList(XmlElement element, string name)
        {
            return element.GetAttribute(name).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
