/*
 * Holds the settings for a photo field: display and input flags, a datasource, bound field ids,
 * key and include flags, a title, the owning menu page id and a minimum and maximum photo count.
 * The constructor gives each instance a fresh GUID string, and ReadFromXml then replaces it with
 * the stored one. WriteToXml and ReadFromXml handle the same eight values, and they use matching
 * names. The read-only, scanner, keyboard, software-keyboard, datasource and bound-GUID properties
 * are not part of that XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TalsaVio.Settings.FieldDatasources;
using System.Linq;


namespace TalsaVio.Settings.Field
{
    public class PhotoFieldSetting : IBaseFieldSetting, IFieldSetting
    {
        private string fFieldTitle;
        private string fFieldSettingGuid;
        private string fMenuPageId;
        private bool fShowField;
        private bool fReadOnly;
        private bool fDisableScannerInput;
        private bool fDisableKeyboardInput;
        private bool fShowSoftwareKeyboard;
        /// <summary>
        /// Stays null until it is assigned, because the constructor does not create it.
        /// </summary>
        private IFieldDatasourceSetting fFieldDatasourceSetting;
        /// <summary>
        /// Stays null until a list is assigned, and callers add to the list they pass in.
        /// </summary>
        private List<string> fBindedFieldSettingsGuids;
        private bool fIncludeField;
        private bool fIsKeyField;
        private int fMinimumPictureCount;
        private int fMaximumPictureCount;

        public PhotoFieldSetting()
        {
            // Each new instance gets a distinct lowercase hyphenated GUID string. The move helpers
            // match it ignoring case, while FindFieldSettingByGuid compares it exactly.
            FieldSettingGuid = Guid.NewGuid().ToString();
        }

        //show field properties
        public bool ShowField
        {
            get
            {
                return fShowField;
            }
            set
            {
                fShowField = value;
            }
        }

        //read only properties
        public bool ReadOnly
        {
            get
            {
                return fReadOnly;
            }
            // Only code inside this class can change this value, so on a new instance it stays
            // false.
            private set
            {
                fReadOnly = value;
            }
        }

        //disable scanner input properties
        public bool DisableScannerInput
        {
            get
            {
                return fDisableScannerInput;
            }
            set
            {
                fDisableScannerInput = value;
            }
        }

        //disable keyboard input properties
        public bool DisableKeyboardInput
        {
            get
            {
                return fDisableKeyboardInput;
            }
            set
            {
                fDisableKeyboardInput = value;
            }
        }

        //display software keyboard properties
        public bool ShowSoftwareKeyboard
        {
            get
            {
                return fShowSoftwareKeyboard;
            }
            set
            {
                fShowSoftwareKeyboard = value;
            }
        }

        //field datasource setting properties for this field
        public IFieldDatasourceSetting FieldDatasourceSetting
        {
            get
            {
                return fFieldDatasourceSetting;
            }
            set
            {
                fFieldDatasourceSetting = value;
            }
        }

        //binded field setting guids properties
        public List<string> BindedFieldSettingsGuids
        {
            get
            {
                return fBindedFieldSettingsGuids;
            }
            set
            {
                fBindedFieldSettingsGuids = value;
            }
        }

        //Send to field properties for this field
        public bool IncludeField
        {
            get
            {
                return fIncludeField;
            }
            set
            {
                fIncludeField = value;
            }
        }

        //IsKeyField properties for this field
        public bool IsKeyField
        {
            get
            {
                return fIsKeyField;
            }
            set
            {
                fIsKeyField = value;
            }
        }

        //field title properties for this field
        public string FieldTitle
        {
            get
            {
                return fFieldTitle;
            }
            set
            {
                fFieldTitle = value;
            }
        }

        //get the name of the current type properties
        public string GetClassName { get { return (this.GetType()).Name; } }

        ///key string used by menu and page contect objects
        public string FieldSettingGuid
        {
            get
            {
                return fFieldSettingGuid;
            }
            // Any string is accepted, including null or a value already used by another field.
            set
            {
                fFieldSettingGuid = value;
            }
        }

        //string to ID the menu page that will contain this device setting
        public string MenuPageId
        {
            get
            {
                return fMenuPageId;
            }
            // FindPageContects groups fields by this value and calls Single on the page list. If
            // two fields hold "P1" and "P2", each id needs exactly one menu page whose PageId is
            // equal, or that call throws.
            set
            {
                fMenuPageId = value;
            }
        }

        //minimum picture count
        public int MinimumPictureCount
        {
            get
            {
                return fMinimumPictureCount;
            }
            // The value is stored as given, and it is not checked against MaximumPictureCount or
            // against zero.
            set
            {
                fMinimumPictureCount = value;
            }
        }

        //maximum picture count
        public int MaximumPictureCount
        {
            get
            {
                return fMaximumPictureCount;
            }
            set
            {
                fMaximumPictureCount = value;
            }
        }

        #region Interface functions

        //write properties to the XML writer
        public void WriteToXml(XmlWriter writer, string key)
        {
            key = "";

            // Writes the element as <FieldSetting Type="PhotoFieldSetting" dataGUID="..."> with
            // one child element for each persisted value.
            writer.WriteStartElement("FieldSetting");
            // The type name here is a fixed literal, not the GetClassName value, so a subclass
            // would still be written as PhotoFieldSetting.
            writer.WriteAttributeString("Type", "PhotoFieldSetting");
            writer.WriteAttributeString("dataGUID", FieldSettingGuid);
            writer.WriteElementString("dataFieldTitle", FieldTitle);
            // Booleans are written as "True" or "False", both here and through Convert.ToString on
            // the next line.
            writer.WriteElementString("dataShowField", ShowField.ToString());
            writer.WriteElementString("dataIsKeyField", Convert.ToString(IsKeyField));
            writer.WriteElementString("dataMenuPageID", MenuPageId);
            writer.WriteElementString("dataIncludeField", IncludeField.ToString());
            // Both picture counts use the "datap" prefix, and ReadFromXml must use the same names.
            writer.WriteElementString("datapMinimumPictureCount", MinimumPictureCount.ToString());
            writer.WriteElementString("datapMaximumPictureCount", MaximumPictureCount.ToString());
            writer.WriteEndElement();
        }

        //Set properties from the XML node
        public void ReadFromXml(XmlNode node, string key)
        {
            // Replaces the GUID made in the constructor. The read passes "" as the third argument.
            FieldSettingGuid = XML.VelvimexXmlReader.ReadAttribute(node, "dataGUID", "");
            ShowField = XML.VelvimexXmlReader.ReadElement(node, "dataShowField", true);
            IsKeyField = XML.VelvimexXmlReader.ReadElement(node, "dataIsKeyField", false);
            IncludeField = XML.VelvimexXmlReader.ReadElement(node, "dataIncludeField", true);
            // Unlike the other reads, this one passes the current MenuPageId as its third argument
            // instead of a constant.
            MenuPageId = XML.VelvimexXmlReader.ReadElement(node, "dataMenuPageID", MenuPageId);
            FieldTitle = XML.VelvimexXmlReader.ReadElement(node, "dataFieldTitle", "");
            MinimumPictureCount = XML.VelvimexXmlReader.ReadElement(node, "datapMinimumPictureCount", 0);
            // The third arguments for the two counts are 0 and 2.
            MaximumPictureCount = XML.VelvimexXmlReader.ReadElement(node, "datapMaximumPictureCount", 2);
        }
        #endregion
    }
}
