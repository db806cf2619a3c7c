/*
 * Holds the settings of a time-and-date menu entry and converts them to and from XML. WriteToXml
 * emits a menu data entry typed as time and date, with its titles, identifier, GUID and show flag,
 * then nests the menu graphic's own XML inside it. ReadFromXml reads the same named elements back
 * and rebuilds the graphic as a Windows Mobile or Android variant, chosen by an attribute on the
 * graphic node. The constructor supplies non-null defaults that both methods rely on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TalsaVio.ADF;
using TalsaVio.XML;
using TalsaVio.Settings.DataLayout;
using TalsaVio.Settings.Field;

namespace TalsaVio.Settings.Menu
{
    public class TimeAndDateMenuSetting: IMenuSetting
    {
        private string dialogTitle;
        private string identifier;
        private string menuTitle;
        private bool show;

        private List<IBaseFieldSetting> fieldSettings;
        private IMenuGraphicSetting menuGraphicSetting;
        private IDataLayoutSetting layoutSetting;
        private string menuGuid;

        public List<IMenuPage> MenuPages
        {
            // A new empty list is built on every read, so this menu type reports no pages and
            // anything added to the returned list is dropped.
            get { return new List<IMenuPage>(); }
        }

        public string GetClassName
        {
            get { return this.GetType().Name; }
        }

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
            get { return menuTitle; }
            set { menuTitle = value; }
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
            get { return menuGraphicSetting; }
            set { menuGraphicSetting = value; }
        }

        public string MenuGuid
        {
            get { return menuGuid; }
            set { menuGuid = value; }
        }

        public IDataLayoutSetting LayoutSetting
        {
            get { return layoutSetting; }
            set { layoutSetting = value; }
        }

      

        /// <summary>
        /// Key is reset to an empty string first, so every element and the nested graphic are
        /// written with an empty key whatever the caller passes. FieldSettings is not written, and
        /// ReadFromXml clears it, so fields do not survive a write and read.
        /// </summary>
        public void WriteToXml(XmlWriter writer, string key)
        {
            key = "";
            var xmlEncrypt = new VelvimexXmlEncryptedWriter(writer);
            writer.WriteStartElement(Constants.XmlMenuDataEntry);
            writer.WriteAttributeString("xsi", "type", Constants.XmlSchemaInstance,
                Constants.XmlTimeAndDate);
            xmlEncrypt.WriteElementString(Constants.Xml_DialogTitle, DialogTitle, key);
            xmlEncrypt.WriteElementString("Identifier", Identifier, key);
            xmlEncrypt.WriteElementString(Constants.XmlMenuTitle, MenuTitle, key);
            xmlEncrypt.WriteElementString(Constants.XmlMenuGuid, MenuGuid, key);
            xmlEncrypt.WriteElementString(Constants.Xml_MenuShow,Show.ToString(),key);

            // Called before WriteEndElement, so the graphic nests inside the entry; a null
            // MenuGraphicSetting would throw here, which the constructor's default avoids.
            MenuGraphicSetting.WriteToXml(writer, key);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Clears FieldSettings first, so that property must not have been set to null. As in
        /// WriteToXml, key is replaced by an empty string before any element is read.
        /// </summary>
        public void ReadFromXml(XmlNode node, string key)
        {
            FieldSettings.Clear();
            key = "";

            DialogTitle = VelvimexXmlEncryptedReader.ReadElement(node, Constants.Xml_DialogTitle, "", key);
            Identifier = VelvimexXmlEncryptedReader.ReadElement(node, "Identifier", "", key);
            MenuTitle = VelvimexXmlEncryptedReader.ReadElement(node, Constants.XmlMenuTitle, "", key);
            // An entry without a stored GUID gets a fresh one, so two reads of the same node give
            // different GUIDs.
            MenuGuid = VelvimexXmlEncryptedReader.ReadElement(node, Constants.XmlMenuGuid, Guid.NewGuid().ToString(), key);
            // A missing show flag reads as false, unlike the constructor's default of true.
            Show = VelvimexXmlEncryptedReader.ReadElement(node, Constants.Xml_MenuShow, false, key);

            //get MENUGRAPHIC LINES
            var menuGraphic = node.SelectSingleNode(Constants.XmlMenuGraphic);
            // The attribute is lowercased before comparison, so the constants must be lowercase to
            // match. Any other value, including an empty one, leaves MenuGraphicSetting as it was
            // before the read.
            var className = VelvimexXmlReader.ReadAttribute(menuGraphic, VelvimexXmlEncryptedReader.XML_TAG_DEVICE_OS, "").ToLower();
            if (className == Constants.XmlMenuGraphicWindowsMobile)
            {
                var menuGraphicWindowsMobileSetting = new MenuGraphicWindowsMobileSetting();
                menuGraphicWindowsMobileSetting.ReadFromXml(menuGraphic, key);
                MenuGraphicSetting = menuGraphicWindowsMobileSetting;
            }
            else if (className == Constants.XmlMenuGraphicAndroid)
            {
                var menuGraphicSettingAndroidSetting = new MenuGraphicAndroidSetting();
                menuGraphicSettingAndroidSetting.ReadFromXml(menuGraphic, key);
                MenuGraphicSetting = menuGraphicSettingAndroidSetting;
            }
        }

        /// <summary>
        /// Defaults are empty titles and identifier, shown, no fields, a Windows Mobile graphic and
        /// a newly generated GUID.
        /// </summary>
        public TimeAndDateMenuSetting()
        {
            dialogTitle = "";
           identifier = "";
            menuTitle = "";
            show = true;

            fieldSettings = new List<IBaseFieldSetting>();
            menuGraphicSetting = new MenuGraphicWindowsMobileSetting();
            menuGuid = Guid.NewGuid().ToString();

        }
    }
}
