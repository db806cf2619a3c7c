/*
 * Holds the settings of a device id menu entry and moves them between memory and an XML "setting"
 * element. After construction the object has empty texts, is shown, and has a Windows Mobile
 * graphic setting and its own GUID. Saving writes the titles, identifier, GUID and visibility as
 * child elements, then the graphic setting nested in the same element. Loading reads those values
 * with defaults for missing ones, and replaces the graphic setting with a Windows Mobile or
 * Android one according to the stored device OS. The field list is only cleared on load and is
 * never saved.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using TalsaVio.Settings.Field;
using TalsaVio.Settings.DataLayout;
using TalsaVio.XML;

namespace TalsaVio.Settings.Menu
{
    public class DeviceIdMenuSetting : IMenuSetting
    {
        #region local variables
        private string dialogTitle;
        private string identifier;
        private string displayText;
        private bool show;
        private List<IBaseFieldSetting> fieldSettings;
        private IMenuGraphicSetting menuGraphicSetting;
        private IDataLayoutSetting layoutSetting;
        private string menuGuid;
        #endregion local variables

        #region properties
        public List<IMenuPage> MenuPages
        {
            // Every call returns a fresh empty list, so callers cannot add pages through this
            // property.
            get { return new List<IMenuPage>(); }
        }

        public string GetClassName
        {
            // Reports the runtime type name, so a subclass reports its own name rather than
            // "DeviceIdMenuSetting".
            get { return this.GetType().Name; }
        }

        #region IMenuSetting Members
        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        public bool Show
        {
            get { return show; }
            set { show = value; }
        }

        public string MenuTitle
        {
            get { return displayText; }
            set { displayText = value; }
        }

        public string DialogTitle
        {
            get { return dialogTitle; }
            set { dialogTitle = value; }
        }

        public List<IBaseFieldSetting> FieldSettings
        {
            get { return fieldSettings; }
            set { fieldSettings = value; }
        }
 
        public IMenuGraphicSetting MenuGraphicSetting
        {
            get { return this.menuGraphicSetting; }
            set { this.menuGraphicSetting = value; }
        }
        public string MenuGuid
        {
            get { return this.menuGuid; }
            set { this.menuGuid = value; }
        }
        public IDataLayoutSetting LayoutSetting
        {
            get { return layoutSetting; }
            set { layoutSetting = value; }
        }

        #endregion
        #endregion properties

        #region constructors
        public DeviceIdMenuSetting()
        {
            dialogTitle = "";
            identifier = "";
            displayText = "";
            show = true;
            fieldSettings = new List<IBaseFieldSetting>();

            this.menuGraphicSetting = new MenuGraphicWindowsMobileSetting();
            // Each instance starts with its own GUID string; a GUID stored in XML overrides it
            // when ReadFromXml runs.
            this.menuGuid = Guid.NewGuid().ToString();
        }
        #endregion constructors

        #region methods
        #region xml
        public void WriteToXml(XmlWriter writer, string key)
        {
            key = "";

            writer.WriteStartElement("setting");
            // The name attribute is the fixed string "DeviceIdMenuSetting", written before any
            // child element as XmlWriter requires for attributes.
            writer.WriteAttributeString("name", "DeviceIdMenuSetting");

            VelvimexXmlEncryptedWriter encryptor = new VelvimexXmlEncryptedWriter(writer);
            encryptor.WriteElementString("DialogTitle", DialogTitle, key);
            encryptor.WriteElementString("Identifier", Identifier, key);
            encryptor.WriteElementString("MenuTitle", MenuTitle, key);
            encryptor.WriteElementString("MenuGuid", MenuGuid, key);
            encryptor.WriteElementString("Show", Show.ToString(), key);

            // Writing the graphics before WriteEndElement nests them in this element; ReadFromXml
            // relies on this when it selects them as a child of the same node.
            MenuGraphicSetting.WriteToXml(writer, key);

            writer.WriteEndElement();
        }

        public void ReadFromXml(XmlNode node, string key)
        {
            XmlNode ndSetting;
            string strId;
            // Clear works on the list currently assigned, so a list shared with other code is
            // emptied there too.
            FieldSettings.Clear();
            key = "";

            dialogTitle = VelvimexXmlEncryptedReader.ReadElement(node, "DialogTitle", "", key);
            identifier = VelvimexXmlEncryptedReader.ReadElement(node, "Identifier", "", key);
            displayText = VelvimexXmlEncryptedReader.ReadElement(node, "MenuTitle", "", key);
            menuGuid = VelvimexXmlEncryptedReader.ReadElement(node, "MenuGuid", Guid.NewGuid().ToString(), key);
            // The bool overload is used here, and a missing Show element leaves the menu visible.
            show = VelvimexXmlEncryptedReader.ReadElement(node, "Show", true, key);

            ndSetting = node.SelectSingleNode(VelvimexXmlEncryptedWriter.XML_TAG_GRAPHICS);
            // Lower-casing makes the comparison below ignore the capitalisation of the stored
            // value, as long as the constants it is compared against are lower case.
            strId = VelvimexXmlReader.ReadAttribute(ndSetting, VelvimexXmlEncryptedReader.XML_TAG_DEVICE_OS, "").ToLower();

            if (strId == VelvimexXmlEncryptedReader.XML_VALUE_WINDOWS_MOBILE)
            {
                MenuGraphicWindowsMobileSetting wm = new MenuGraphicWindowsMobileSetting();
                // The new object is assigned only after its ReadFromXml returns, so an exception
                // while reading leaves the previous graphic setting unchanged.
                wm.ReadFromXml(ndSetting, key);
                MenuGraphicSetting = wm;
            }
            else if (strId == VelvimexXmlEncryptedReader.XML_VALUE_ANDROID)
            {
                MenuGraphicAndroidSetting and = new MenuGraphicAndroidSetting();
                and.ReadFromXml(ndSetting, key);
                MenuGraphicSetting = and;
            }
        }
        #endregion xml
        #endregion methods
    }
}
