/*
 * Lets XmlHelper.LoadFromXml fill a newly created row from one XML element.
 */
using System.Xml;

namespace DataBaseLib
{
    public interface IXmlReaderWriter
    {
        void ReadXml(XmlElement element);
    }
}
