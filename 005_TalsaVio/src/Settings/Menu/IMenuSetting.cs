/*
 * Contract for one menu's settings: titles, visibility, field settings, a graphic setting, pages
 * and a layout setting, saved to and loaded from XML under a given key.
 */
using System.Collections.Generic;
using System.Xml;
using TalsaVio.Settings.Field;
using TalsaVio.Settings.DataLayout;

namespace TalsaVio.Settings.Menu
{
    public interface IMenuSetting
    {
        string GetClassName { get; }
        string Identifier { get; set; }
        bool Show { get; set; }
        string MenuTitle { get; set; }
        string DialogTitle { get; set; }
        List<IBaseFieldSetting> FieldSettings { get; set; }
        IMenuGraphicSetting MenuGraphicSetting { get; set; }
        /// <summary>
        /// Get-only, so callers change pages by editing the returned list rather than replacing it.
        /// </summary>
        List<IMenuPage> MenuPages { get; }
        string MenuGuid { get; set; }
        IDataLayoutSetting LayoutSetting { get; set; }
        void WriteToXml(XmlWriter writer, string key);
        void ReadFromXml(XmlNode node, string key);
    }
}
