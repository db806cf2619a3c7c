/*
 * Contract for a menu graphic setting: a class name plus XML save and load.
 */
using System.Xml;
using TalsaVio.Settings.Field;

namespace TalsaVio.Settings.Menu
{
    public interface IMenuGraphicSetting
    {
        string GetClassName { get; }
        void WriteToXml(XmlWriter writer, string key);
        void ReadFromXml(XmlNode node, string key);
    }
}
