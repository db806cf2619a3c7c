/*
 * Defines contracts for settings objects that save themselves through an XmlWriter and load from
 * an XmlNode, each call taking a string key. IFieldSetting builds on the base contract with
 * display and input flags, a datasource setting and a list of GUID strings. The datasource setting
 * follows the same XML write/read pattern.
 */
using System.Collections.Generic;
using System.Xml;
using TalsaVio.Settings.Gateway;

namespace TalsaVio.Settings.Field
{
    public interface IBaseFieldSetting
    {
        string FieldTitle { get; set; }
        string GetClassName { get; }
        string FieldSettingGuid { get; set; }
        string MenuPageId { get; set; }

        void WriteToXml(XmlWriter writer, string key);
        void ReadFromXml(XmlNode node, string key);
    }
}

namespace TalsaVio.Settings.Field
{
    public interface IFieldSetting : IBaseFieldSetting
    {
        bool ShowField { get; set; }
        /// <summary>
        /// ReadOnly has only a getter, so code holding this interface cannot change it, unlike the
        /// other flags.
        /// </summary>
        bool ReadOnly { get; }
        bool DisableScannerInput { get; set; }
        bool DisableKeyboardInput { get; set; }
        bool ShowSoftwareKeyboard { get; set; }
        FieldDatasources.IFieldDatasourceSetting FieldDatasourceSetting { get; set; }
        List<string> BindedFieldSettingsGuids { get; set; }
        bool IncludeField { get; set; }
        bool IsKeyField { get; set; }
    }
}

namespace TalsaVio.Settings.Field
{
    /// <summary>
    /// Picklistsfield interface
    /// </summary>
    public interface IPicklistFieldSetting
    {
        /// <summary>
        /// Repeats IBaseFieldSetting's members without inheriting it, so an implementation is
        /// usable as IBaseFieldSetting only if it declares both interfaces.
        /// </summary>
        string FieldTitle { get; set; }
        string GetClassName { get; }
        string FieldSettingGuid { get; set; }
        string MenuPageId { get; set; }

        void WriteToXml(XmlWriter writer, string key);
        void ReadFromXml(XmlNode node, string key);
    }
}

namespace TalsaVio.Settings.FieldDatasources
{
    public interface IFieldDatasourceSetting
    {
        string Description { get; set; }

        void WriteToXml(XmlWriter writer, string key);

        void ReadFromXml(XmlNode node, string key);
    }
}
