/*
 * Contract for the general configuration settings, such as revision, guid and application title,
 * which save to and load from XML under a given key.
 */
using System.Xml;
using TalsaVio.Settings.General;
using TalsaVio.Settings.Menu;

namespace TalsaVio.Settings.General
{
    public interface IGeneralSetting
    {
        int ConfigRevision { get; set; }
        string ConfigGuid { get; set; }
        string GetClassName { get; }
        string ApplicationTitle { get; set; }
        /// <summary>
        /// Read-only through this interface, so callers cannot assign it.
        /// </summary>
        string MinimumVersion { get; }
        string ConfigDescription { get; set; }

        void WriteToXml(XmlWriter writer, string key);
        void ReadFromXml(XmlNode node, string key);
    }
}
