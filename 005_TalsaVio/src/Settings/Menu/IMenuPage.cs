/*
 * Contract for one menu page, identified by a page id, which saves to and loads from XML.
 */
using System.Xml;

namespace TalsaVio.Settings.Menu
{
    public interface IMenuPage
    {
        string PageId { get; set; }
        string GetClassName { get; }
        bool AutoNextOnOkValidation { get; set; }
        void WriteToXml(XmlWriter writer, string key);
        void ReadFromXml(XmlNode node, string key);
    }
}
