/*
 * Holds the configuration of a text input field and saves it to, or loads it from, a "field" XML
 * element. WriteToXml writes the guid and runtime class name as attributes, then flat child
 * elements, two nested lists (GS1 application identifiers and bound field GUIDs), the ADF rules
 * through ADFLoader, and an optional datasource child. ReadFromXml reads the same element names
 * back, each with its own fallback, and rebuilds the datasource through DatasourceFactory. Most
 * members are plain get/set pairs; ReadOnly is the only derived value. A missing element on read
 * can give a different value than a new instance, so defaults are kept in two places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TalsaVio.Settings.FieldDatasources;
using TalsaVio.Settings.FieldDataSources;
using TalsaVio.ADF;
using TalsaVio.XML;
using Compression;



namespace TalsaVio.Settings.Field
{
    /// <summary>
    /// Specific field settings in Matrix application
    /// </summary>
    public class TextFieldSetting : IBaseFieldSetting, IFieldSetting
    {
        private bool _allowToBeEmpty;

        /// <summary>
        /// CopyFrom and CopyTo start at -1, and ReadFromXml also falls back to -1 when copy_from or
        /// copy_to is absent.
        /// </summary>
        private int _copyFrom = -1;
        private int _copyTo = -1; 

        private string _defaultValue = "";
        private bool _disableKeyboardInput;
        private bool _disableScannerInput;
        private string _fieldPattern = "";
        /// <summary>
        /// A new instance includes the field, but ReadFromXml falls back to false when
        /// include_field is missing.
        /// </summary>
        private bool _includeField = true;
        private bool _insertBarcodesByFieldPattern;
       
        private string _fieldTitle = "";
        private bool _keepValue;
        /// <summary>
        /// MinLength and MaxLength start at -1, and -1 is also the read fallback for min_len and
        /// max_len.
        /// </summary>
        private int _maxLength = -1;
        private int _minLength = -1;
        private bool _numeric;
        private bool _showField;
        private bool _hideErrorText;
        private List<ADFRuleManager> _adfRulesList = new List<ADFRuleManager>();
        private string _fieldSettingGuid = "";
        private bool _isKeyField;
        /// <summary>
        /// Also the read fallback for pick_list_key, because ReadFromXml passes the current
        /// MenuPageId as the default.
        /// </summary>
        private string _menuPageId = "Text Field";
        private string _regularExpression = "";
        private bool _validateBarcodePatternOnly;
        private TalsaVio.Settings.FieldDatasources.IFieldDatasourceSetting _fieldDatasourceSetting;
        
        private bool _showSoftwareKeyboard;
        private List<string> _bindedFieldSettingsGuids = new List<string>();
        
        private bool _insertBarcodesByGs1ApplicationIdentifier;
        private List<string> _insertBarcodesByGs1ApplicationIdentifierList = new List<string>();
        /// <summary>
        /// A new instance holds '\0', while ReadFromXml falls back to '~' when the splitter element
        /// is missing.
        /// </summary>
        private char _gs1ApplicationSplitter;


        public TextFieldSetting()
        {
            // Each new setting gets a fresh GUID. ReadFromXml later overwrites it, with an empty
            // string if the guid attribute is absent.
            FieldSettingGuid = Guid.NewGuid().ToString();
        }


        


        public bool ShowSoftwareKeyboard
        {
            get
            {
                return _showSoftwareKeyboard;
            }
            set
            {
                _showSoftwareKeyboard = value;
            }
        }

        public TalsaVio.Settings.FieldDatasources.IFieldDatasourceSetting FieldDatasourceSetting
        {
            get
            {
                return _fieldDatasourceSetting;
            }
            set
            {
                _fieldDatasourceSetting = value;
            }
        }

        /// <summary>
        /// The getter returns the live list, so callers that add to it change this setting. The
        /// setter replaces the reference without copying.
        /// </summary>
        public List<string> BindedFieldSettingsGuids
        {
            get
            {
                return _bindedFieldSettingsGuids;
            }
            set
            {
                _bindedFieldSettingsGuids = value;
            }
        }



        #region Properties

       
        public bool Numeric
        {
            get
            {
                return _numeric;
            }
            set
            {
                _numeric = value;
            }
        }

        public bool KeepValue
        {
            get
            {
                return _keepValue;
            }
            set
            {
                _keepValue = value;
            }
        }

        public string FieldPattern
        {
            get
            {
                return _fieldPattern;
            }
            set
            {
                _fieldPattern = value;
            }
        }

        public bool InsertBarcodesByGS1ApplicationIdentifier
        {
            get
            {
                return _insertBarcodesByGs1ApplicationIdentifier;
            }
            set
            {
                _insertBarcodesByGs1ApplicationIdentifier = value;
            }
        }

        /// <summary>
        /// This is the live list that WriteToXml iterates and ReadFromXml appends to. Assigning a
        /// new list replaces it outright.
        /// </summary>
        public List<string> InsertBarcodesByGS1ApplicationIdentifierList
        {
            get
            {
                return _insertBarcodesByGs1ApplicationIdentifierList;
            }
            set
            {
                _insertBarcodesByGs1ApplicationIdentifierList = value;
            }
        }

        public char GS1ApplicationSplitter
        {
            get
            {
                return _gs1ApplicationSplitter;
            }
            set
            {
                _gs1ApplicationSplitter = value;
            }
        }

        public bool AllowToBeEmpty
        {
            get
            {
                return _allowToBeEmpty;
            }
            set
            {
                _allowToBeEmpty = value;
            }
        }


        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
            }
        }

        public int MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                _maxLength = value;
            }
        }

        public int MinLength
        {
            get
            {
                return _minLength;
            }
            set
            {
                _minLength = value;
            }
        }

        public bool ValidateBarcodePatternOnly
        {
            get { return _validateBarcodePatternOnly; }
            set { _validateBarcodePatternOnly = value; }
        }

        public int CopyFrom
        {
            get
            {
                return _copyFrom;
            }
            set
            {
                _copyFrom = value;
            }
        }

        public int CopyTo
        {
            get
            {
                return _copyTo;
            }
            set
            {
                _copyTo = value;
            }
        }

        public bool InsertBarcodesByFieldPattern
        {
            get
            {
                return _insertBarcodesByFieldPattern;
            }
            set
            {
                _insertBarcodesByFieldPattern = value;
            }
        }

        public List<ADFRuleManager> AdfRulesList
        {
            get
            {
                return _adfRulesList;
            }
            set
            {
                _adfRulesList = value;
            }
        }

        public string RegularExpression
        {
            get
            {
                return _regularExpression;
            }
            set
            {
                _regularExpression = value;
            }
        }



        public string FieldTitle
        {
            get
            {
                return _fieldTitle;
            }
            set
            {
                _fieldTitle = value;
            }
        }

        /// <summary>
        /// Uses the runtime type, so a derived class writes its own name into the Type attribute.
        /// </summary>
        public string GetClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }


        public bool ShowField
        {
            get
            {
                return _showField;
            }
            set
            {
                _showField = value;
            }
        }


        public bool HideErrorText
        {
            get
            {
                return _hideErrorText;
            }
            set
            {
                _hideErrorText = value;
            }
        }



        public bool IsKeyField
        {
            get
            {
                return _isKeyField;
            }
            set
            {
                _isKeyField = value;
            }
        }


        /// <summary>
        /// True when either input path is disabled. For example, keyboard disabled and scanner
        /// enabled gives true, and both enabled gives false.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                if (DisableKeyboardInput == false)
                {


                    return DisableScannerInput;
                }
                return true;
            }
        }

        public bool DisableScannerInput
        {
            get
            {
                return _disableScannerInput;
            }
            set
            {
                _disableScannerInput = value;
            }
        }

        public bool DisableKeyboardInput
        {
            get
            {
                return _disableKeyboardInput;
            }
            set
            {
                _disableKeyboardInput = value;
            }
        }

        public bool IncludeField
        {
            get
            {
                return _includeField;
            }
            set
            {
                _includeField = value;
            }
        }

        public string MenuPageId
        {
            get
            {
                return _menuPageId;
            }
            set
            {
                _menuPageId = value;
            }
        }

        public string FieldSettingGuid
        {
            get
            {
                return _fieldSettingGuid;
            }
            set
            {
                _fieldSettingGuid = value;
            }
        }


        #endregion

        public void WriteToXml(XmlWriter writer, string key)
        {

            // The incoming key is discarded, so the datasource below is always written with an
            // empty key.
            key = "";

            writer.WriteStartElement("field");
            writer.WriteAttributeString("value_type", "string");
            writer.WriteAttributeString("guid", FieldSettingGuid);
            // Records the concrete class name alongside the guid.
            writer.WriteAttributeString("Type", GetClassName);


            writer.WriteElementString("field_title", FieldTitle);
            writer.WriteElementString("pick_list_key", MenuPageId);
            writer.WriteElementString("show_field", ShowField.ToString());
            writer.WriteElementString("numeric", Numeric.ToString()); //boolean
            writer.WriteElementString("min_len", Convert.ToString(MinLength)); //int
            writer.WriteElementString("max_len", Convert.ToString(MaxLength)); //int
            writer.WriteElementString("regular_expression", RegularExpression); //string
            writer.WriteElementString("validate_barcode_pattern_only", ValidateBarcodePatternOnly.ToString()); //bool
            writer.WriteElementString("keep_value", KeepValue.ToString()); //bool
            writer.WriteElementString("hide_error_text", HideErrorText.ToString()); //bool
            writer.WriteElementString("disable_keyboard_input", DisableKeyboardInput.ToString()); //bool
            writer.WriteElementString("disable_scanner_input", DisableScannerInput.ToString()); //bool
            writer.WriteElementString("include_field", IncludeField.ToString()); //bool
            // The element name comes from StringTable. ReadFromXml looks up the same entry, so
            // both sides must keep using entry 30122.
            writer.WriteElementString(StringTable.Lookup(30122), AllowToBeEmpty.ToString()); //bool


            // The container name also comes from StringTable. ReadFromXml queries the same entry
            // plus "/app_identifier", so this nesting must match.
            writer.WriteStartElement(StringTable.Lookup(30014));

            // Each identifier is wrapped in its own app_identifier element holding an
            // app_identifier_value child.
            foreach (string bindedFieldSetting in _insertBarcodesByGs1ApplicationIdentifierList)
            {
                writer.WriteStartElement("app_identifier");
                writer.WriteElementString("app_identifier_value", bindedFieldSetting);
                writer.WriteEndElement();
            }



            writer.WriteEndElement();



            // Each bound GUID becomes a field/guid pair under binded_fields, which is the path
            // ReadFromXml selects.
            writer.WriteStartElement("binded_fields");

            foreach (string bindedFieldSetting in _bindedFieldSettingsGuids)
            {
                writer.WriteStartElement("field");
                writer.WriteElementString("guid", bindedFieldSetting);                
                writer.WriteEndElement();
            }



            writer.WriteEndElement();


            //write specific fields
            writer.WriteElementString("insert_barcodes_by_field_pattern", InsertBarcodesByFieldPattern.ToString()); //bool
            writer.WriteElementString("field_pattern", FieldPattern);

            TalsaVio.ADF.ADFLoader adfloader = new ADFLoader();
            // ADF rules are written inline inside this field element, and ADFLoader.ReadFromXml
            // reads them back from the same node.
            adfloader.WriteToXml(writer , _adfRulesList);

            writer.WriteElementString("default_value", DefaultValue);
            writer.WriteElementString("insert_field_by_gs1_application_identifier", InsertBarcodesByGS1ApplicationIdentifier.ToString()); //bool
            // The splitter char is turned into a one-character string and written Base64-encoded
            // through the wrapper writer. ReadFromXml decodes it with ReadElementBase64.
            VelvimexXmlWriter base64Writer = new VelvimexXmlWriter(writer);
            base64Writer.WriteElementBase64("gs1_application_identifier_splitter", GS1ApplicationSplitter.ToString()); //string
            writer.WriteElementString("key_field", IsKeyField.ToString()); 
            writer.WriteElementString("show_keyboard_always", ShowSoftwareKeyboard.ToString()); 
            
            writer.WriteElementString("copy_from", Convert.ToString(CopyFrom));
            writer.WriteElementString("copy_to", Convert.ToString(CopyTo));
            

            //write datasource setting
            if (_fieldDatasourceSetting != null)
            {
                // The datasource is written only when one is set, and it receives the emptied key.
                _fieldDatasourceSetting.WriteToXml(writer, key);
            }

            // Closes the "field" element opened at the start, so every element above ends up
            // nested inside it.
            writer.WriteEndElement();

        }

       

        /// <summary>
        /// Fills this instance from a field node. Scalars are overwritten, but both string lists
        /// are appended to, so reading into a fresh instance gives exactly the stored entries.
        /// </summary>
        public void ReadFromXml(XmlNode node, string key)
        {
                        
            // A missing guid attribute replaces the constructor's GUID with an empty string.
            FieldSettingGuid = VelvimexXmlReader.ReadAttribute(node, "guid", "");
            FieldTitle = VelvimexXmlReader.ReadElement(node, "field_title", "");
            MenuPageId = VelvimexXmlReader.ReadElement(node, "pick_list_key", MenuPageId);

            // ShowField falls back to true here, while a new instance starts with false.
            ShowField = VelvimexXmlReader.ReadElement(node, "show_field", true);
            Numeric = VelvimexXmlReader.ReadElement(node, "numeric", false);
            MinLength = VelvimexXmlReader.ReadElement(node, "min_len", -1);
            MaxLength = VelvimexXmlReader.ReadElement(node, "max_len", -1);
            RegularExpression = VelvimexXmlReader.ReadElement(node, "regular_expression", "");
            ValidateBarcodePatternOnly = VelvimexXmlReader.ReadElement(node, "validate_barcode_pattern_only", false);
            KeepValue = VelvimexXmlReader.ReadElement(node, "keep_value", false);
            HideErrorText = VelvimexXmlReader.ReadElement(node, "hide_error_text", false);
            DisableKeyboardInput = VelvimexXmlReader.ReadElement(node, "disable_keyboard_input", false);
            DisableScannerInput = VelvimexXmlReader.ReadElement(node, "disable_scanner_input", false);
            IncludeField = VelvimexXmlReader.ReadElement(node, "include_field", false);
            // AllowToBeEmpty falls back to true when the StringTable-named element is missing,
            // while a new instance starts with false.
            AllowToBeEmpty = VelvimexXmlReader.ReadElement(node, StringTable.Lookup(30122), true);
            InsertBarcodesByFieldPattern = VelvimexXmlReader.ReadElement(node, "insert_barcodes_by_field_pattern", false);
            FieldPattern = VelvimexXmlReader.ReadElement(node, "field_pattern", "");
            DefaultValue = VelvimexXmlReader.ReadElement(node, "default_value", "");
            InsertBarcodesByGS1ApplicationIdentifier = VelvimexXmlReader.ReadElement(node, "insert_field_by_gs1_application_identifier", false);
            // Convert.ToChar needs the decoded string to be exactly one character; any other
            // length throws instead of yielding a splitter.
            GS1ApplicationSplitter = Convert.ToChar(VelvimexXmlReader.ReadElementBase64(node, "gs1_application_identifier_splitter", "~"));

            IsKeyField = VelvimexXmlReader.ReadElement(node, "key_field", false);
            // ShowSoftwareKeyboard falls back to true here, while a new instance starts with
            // false.
            ShowSoftwareKeyboard = VelvimexXmlReader.ReadElement(node, "show_keyboard_always", true);

            CopyFrom = VelvimexXmlReader.ReadElement(node, "copy_from", -1);
            CopyTo = VelvimexXmlReader.ReadElement(node, "copy_to", -1);
          


            TalsaVio.ADF.ADFLoader adfloader = new ADFLoader();            
            // Replaces the whole rule list with what ADFLoader finds in this node.
            AdfRulesList = adfloader.ReadFromXml(node);

            // Entries with an empty app_identifier_value are skipped. The others are added to the
            // existing list in document order.
            foreach (XmlNode bindedFieldGuidNode in node.SelectNodes(StringTable.Lookup(30014) + "/app_identifier"))
            {
                string guid = VelvimexXmlReader.ReadElement(bindedFieldGuidNode, "app_identifier_value", "");

                if (guid != string.Empty)
                {
                    InsertBarcodesByGS1ApplicationIdentifierList.Add(guid);
                }                
            }

            // Same pattern for bound fields: empty guid values are dropped and the rest are
            // appended.
            foreach (XmlNode bindedFieldGuidNode in node.SelectNodes("binded_fields/field"))
            {
                string guid = VelvimexXmlReader.ReadElement(bindedFieldGuidNode, "guid", "");

                if (guid != string.Empty)
                {                    
                    BindedFieldSettingsGuids.Add(guid);
                }
                
            }



            // The node parameter is reused to point at the datasource child. The factory returns
            // null for an unrecognised type, which clears any datasource set earlier.
            node = node.SelectSingleNode("datasource");
            this.FieldDatasourceSetting = DatasourceFactory.CreateDatasourceSetting(node, key);

        }

        
    }
}
