using System;
using System.Xml;
using TalsaVio.XML;

namespace TalsaVio.Settings.DataLayout
{
    /// <summary>
    /// Factory class that can create any class that implements the ILayoutColumnSetting interface.
    /// </summary>
    internal class LayoutColumnFactory
    {
        /// <summary>
        /// Creates an instance of the class that implements the ILayoutColumnSetting interface,
        /// based on the class name stored in the settings.
        /// </summary>
        /// <param name="node">The XmlNode that represents the data column layout settings. Cannot be null.</param>
        /// <param name="key">A key passed on to the created setting.</param>
        /// <returns>An instance of the specified ILayoutColumnSetting class.</returns>
        public static ILayoutColumnSetting CreateColumnSetting(XmlNode node, string key)
        {
            // Lowercased so the match is case-insensitive; with no class name attribute the empty
            // fallback matches no case.
            string classType = TalsaVio.XML.VelvimexXmlReader.ReadAttribute(node, 
                StrStandardXmlElements.CLASSNAME_ATTRIBUTE, 
                "").ToLower();

            // Stays null for an unrecognised class name, so every caller has to check the result
            // before use.
            ILayoutColumnSetting layoutColumn = null;

            switch (classType.ToLower())
            {
                // Each case creates the column setting and then lets it read its own values from
                // the same node and key.
                case "creationdatetimecolumnsetting":
                {
                    layoutColumn = new CreationDateTimeColumnSetting();
                    layoutColumn.ReadFromXml(node, key);
                    break;
                }
                case "datetimenowcolumnsetting":
                {
                    layoutColumn = new DateTimeNowColumnSetting();
                    layoutColumn.ReadFromXml(node, key);
                    break;
                }
                case "delimitercolumnsetting":
                {
                    layoutColumn = new DelimiterColumnSetting();
                    layoutColumn.ReadFromXml(node, key);
                    break;
                }
                case "deviceidentifiercolumnsetting":
                {
                    layoutColumn = new DeviceIdentifierColumnSetting();
                    layoutColumn.ReadFromXml(node, key);
                    break;
                }
                case "fieldcolumnsetting":
                {
                    layoutColumn = new FieldColumnSetting();
                    layoutColumn.ReadFromXml(node, key);
                    break;
                }
                case "menuidentifiercolumnsetting":
                {
                    layoutColumn = new MenuIdentifierColumnSetting();
                    layoutColumn.ReadFromXml(node, key);
                    break;
                }
                case "statictextcolumnsetting":
                {
                    layoutColumn = new StaticTextColumnSetting();
                    layoutColumn.ReadFromXml(node, key);
                    break;
                }
            }

            return layoutColumn;
        }
    }


    /// <summary>
    /// Factory class that can create any class that implements the IDataLayoutSetting interface.
    /// </summary>
    internal class DataLayoutFactory
    {
        /// <summary>
        /// Creates an instance of the class that implements the IDataLayoutSetting interface,
        /// based on the class name stored in the settings.
        /// </summary>
        /// <param name="node">The XmlNode that represents the data layout settings. Cannot be null.</param>
        /// <param name="key">A key passed on to the created setting.</param>
        /// <returns>An instance of the specified IDataLayoutSetting class.</returns>
        public static IDataLayoutSetting CreateDataLayoutSetting(XmlNode node, string key)
        {
            // Lowercased, so it is matched case-insensitively against the lowercase names below.
            string layoutType = TalsaVio.XML.VelvimexXmlReader.ReadAttribute(node, 
                StrStandardXmlElements.CLASSNAME_ATTRIBUTE, 
                "").ToLower();

            switch (layoutType.ToLower())
            {
                // The stored name motoscandatalayoutsetting creates a TextDataLayoutSetting, so
                // the persisted name and the created type differ. Renaming either side stops
                // existing configurations from loading their layout.
                case "motoscandatalayoutsetting":
                {
                    TextDataLayoutSetting t = new TextDataLayoutSetting();
                    t.ReadFromXml(node, key);
                    return t;
                }
                // A stored class name that matches neither case falls through to the null return
                // below.
                case "jsondatalayoutsetting":
                {
                    JsonDataLayoutSetting j = new JsonDataLayoutSetting();
                    j.ReadFromXml(node, key);
                    return j;
                }
            }

            // default - something went wrong
            return null;
        }
    }
}
