/*
 * Contract for a named, described gateway setting with a sync interval, saved to and loaded from
 * XML under a given key.
 */
using System.Xml;

namespace TalsaVio.Settings.Gateway
{
    public interface IGatewaySetting
    {
        string Name { get; set; }
        string GetClassName { get; }
        string Description { get; set; }
        void WriteToXml(XmlWriter writer, string key);
        void ReadFromXml(XmlNode node, string key);
        int SyncIntervalMinutes { get; set; }
    }
}
