/*
 * Keeps a device's configuration, made up of one general setting, an ordered list of gateway
 * settings and a list of menu settings, and moves it between memory and a file. LoadDeviceConfig
 * reads the file, decrypts it and hands the XML to LoadSettingsFromXml. That method replaces
 * gateways and menus only when the decrypted key attribute matches the general setting's
 * ConfigGuid, and records the outcome in Validated. SaveConfigFile goes the other way through
 * SerializeToXml and optionally EncryptText. The gateway list is positional: index 0 is read as
 * the upload gateway and index 1, when present, as the database gateway.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using TalsaVio.Security.Cryptography;
using TalsaVio.XML;
using TalsaVio.Settings.Field;
using TalsaVio.Settings.General;
using TalsaVio.Settings.Gateway;
using TalsaVio.Settings.Menu;

namespace TalsaVio.Settings
{
    public class SettingsManager
    {
        private bool validated;
        private string _configKey = "";

        public enum DeviceOs
        {
            WindowsMobile,
            Android,
            Ios,
            Unknown
        }

        /// <summary>
        /// InitializeSettings uses this value to pick the general setting class; the default
        /// matches the Windows Mobile general setting created below.
        /// </summary>
        private DeviceOs _deviceOs = DeviceOs.WindowsMobile;

        private IGeneralSetting _generalSetting = new GeneralWindowsMobileSetting();
        private List<IGatewaySetting> _gatewaySettings = new List<IGatewaySetting>();
        private List<IMenuSetting> _menuSettings = new List<IMenuSetting>();

        public DeviceOs OperatingSystem
        {
            get { return _deviceOs; }
            set { _deviceOs = value; }
        }

        public bool Validated
        {
            get { return validated; }
        }

        public IGeneralSetting GeneralSetting
        {
            get { return _generalSetting; }
            set { _generalSetting = value; }
        }

        public bool HasGatewaySettings
        {
            get { return _gatewaySettings.Count > 0; }
        }

        public IGatewaySetting UploadGatewaySetting
        {
            get { return (_gatewaySettings.Count >= 1) ? _gatewaySettings[0] : null; }
            set
            {
                // On an empty list the value is appended; otherwise index 0 is replaced, which
                // with a single entry is also what DatabaseGatewaySetting returns.
                if (_gatewaySettings.Count == 0)
                    _gatewaySettings.Add(value);
                else
                    _gatewaySettings[0] = value;
            }
        }

        public IGatewaySetting DatabaseGatewaySetting
        {
            get
            {
                if (_gatewaySettings.Count == 0)
                    return null;
                // With one gateway both properties return the same object. With two or more, the
                // database gateway is index 1.
                return _gatewaySettings.Count == 1 ? _gatewaySettings[0] : _gatewaySettings[1];
            }
            set
            {
                // with no gateway yet it serves for the upload too, until an upload gateway takes index 0
                if (_gatewaySettings.Count == 0)
                    _gatewaySettings.Add(value);
                // Trace from an empty list: the first Add makes Count 1, so this branch adds the
                // value again and indexes 0 and 1 both hold it. With one entry the value is
                // appended at index 1; with two or more, index 1 is replaced.
                if (_gatewaySettings.Count == 1)
                    _gatewaySettings.Add(value);
                else _gatewaySettings[1] = value;
            }
        }

        public int GatewaySettingsCount
        {
            get { return _gatewaySettings.Count; }
        }

        public List<IMenuSetting> MenuSettings
        {
            get { return _menuSettings; }
            set { _menuSettings = value; }
        }

        /// <summary>
        /// Returns the first field, across all menus in list order, whose FieldTitle equals
        /// fieldName ignoring case under the current culture, or null if none does. The foreach
        /// casts each element to IFieldSetting, so a field setting of another type throws
        /// InvalidCastException.
        /// </summary>
        private IFieldSetting GetCurrentHighlightFieldSetting(string fieldName)
        {
            foreach (var menuSetting in _menuSettings)
                foreach (IFieldSetting fieldSetting in menuSetting.FieldSettings)
                    if (fieldSetting.FieldTitle.Equals(fieldName, StringComparison.CurrentCultureIgnoreCase))
                        return fieldSetting;
            return null;
        }

        internal void InitializeSettings()
        {
            validated = false;

            // Only Windows Mobile and Android get a fresh general setting. For Ios and Unknown the
            // previous general setting is kept, while gateways and menus are still emptied.
            switch (_deviceOs)
            {
                case DeviceOs.WindowsMobile:
                    _generalSetting = new GeneralWindowsMobileSetting();
                    break;
                case DeviceOs.Android:
                            _generalSetting = new GeneralAndroidSetting();
                            break;
                default:
                    break;
            }
            _gatewaySettings = new List<IGatewaySetting>();
            _menuSettings = new List<IMenuSetting>();
        }

        /// <summary>
        /// Any exception from reading, decrypting or parsing is caught and its message discarded,
        /// so a failed load returns normally. The settings keep whatever state they had reached
        /// when the exception was thrown.
        /// </summary>
        public void LoadDeviceConfig(string configFile, string clearTextKey)
        {
            // Loads the config file and populates the settings.
            XmlDocument xmlDoc;
            string settingsAsString;     
            _configKey = "";
            try
            {
                // Get and decrypt the settings
                string text = string.Empty;
                using (StreamReader reader = new StreamReader(configFile))
                {
                    text = reader.ReadToEnd();
                }

                string key = clearTextKey;
                // _configKey receives the raw file text, not the key.
                _configKey = text;

                xmlDoc = new XmlDocument();
                // With an empty key the text passes through unchanged and is parsed as plain XML.
                settingsAsString = DecryptText(text, key);

                // Change the DataLayout to the XML format
                xmlDoc.LoadXml(settingsAsString);
                LoadSettingsFromXml(xmlDoc, key, true);
            }
            catch (Exception e)
            {
                var s = e.Message;
            }
        }

         // Decrypt data using the SettingsKey
        internal static string DecryptText(string sourceText, string key)
        {
           
            // An empty key returns the text as it is, with no decryption.
            if (key == string.Empty)
                return sourceText;
            key = StringObfuscator.DeobfuscateString(key);
            var cryptor = new AESHelper();
            // Only the first 24 characters of the transformed key are used; a shorter result makes
            // Substring throw ArgumentOutOfRangeException.
            return cryptor.DecryptString(sourceText, key.Substring(0, 24));
        }

        // Encrypt data using the SettingsKey
        internal static string EncryptText(string sourceText, string key)
        {
            
            // Applies the same empty-key pass-through and prepares the key the same way as
            // DecryptText, so both use the same 24 characters.
            if (key == string.Empty)
                return sourceText;
            var cryptor = new AESHelper();
            key = StringObfuscator.DeobfuscateString(key);
            return cryptor.EncryptString(sourceText, key.Substring(0, 24));
        }

        // Read the config contents from the XML.
        internal void LoadSettingsFromXml(XmlDocument document, string key,
        bool encrypted)
        {
            // Determine if the UploadKey is the old version or not
            var newUploadKey = DecryptText(
                VelvimexXmlReader.ReadAttribute(document.SelectSingleNode(Constants.XmlMasterNode),
                    Constants.XmlAttKey, ""), key);

            // Get the first element
            var node = document.SelectSingleNode(Constants.XmlRootNode);

            // Read General Setting
            GeneralSetting =
                    GeneralSettingFactory.CreateGeneralSetting(node, "");

            // The general setting is read with an empty key whatever key was passed. If the
            // factory returns null, nothing else is loaded.
            if (GeneralSetting != null)
            {
                // On a mismatch, gateways and menus are left exactly as they were before the call.
                if (newUploadKey != GeneralSetting.ConfigGuid)
                    // The new and Old XML are not identical and there is nothing for us to do here.
                    this.validated = false;
                else
                {
                    this.validated = true;

                    // Clear then read gateway config setting
                    _gatewaySettings.Clear();
                    foreach (XmlNode settingNode in
                        document.SelectNodes(Constants.XmlMasterNode + "/" + Constants.XmlGatewaySetting + "/*"))
                    {
                        // Children become settings in document order, so the first child is the
                        // upload gateway and the second the database gateway. Nodes for which the
                        // factory returns null are skipped and take no position.
                        var gWtSetting = GatewaySettingFactory.CreateGatewaySetting(settingNode, key);
                        if (gWtSetting != null)
                            _gatewaySettings.Add(gWtSetting);
                    }

                    // Clear then read field config setting 
                    var menuSettingDataNode = document.SelectNodes(Constants.XmlMasterNode + "/" +
                        Constants.XmlMenuSetting + "/*");
                    _menuSettings.Clear();
                    foreach (XmlNode settingNode in menuSettingDataNode)
                    {
                        // Menus are built the same way, and nodes for which the factory returns
                        // null are skipped.
                        var menuSetting = MenuSettingFactory.CreateMenuSetting(settingNode, key);
                        if (menuSetting != null)
                            _menuSettings.Add(menuSetting);
                    }
                }
            }
            else
            {
                this.validated = false;
            }
        }

        /// <summary>
        /// settingsAsXml is the target file path. With an empty key the XML is written as plain
        /// text; otherwise unencrypted chooses between plain output and EncryptText output.
        /// </summary>
        internal void SaveConfigFile(string settingsAsXml, string key, bool unencrypted)
        {
            var xmlDoc = new StringWriterWithEncoding(Encoding.UTF8);


            try
            {
                // Serialize the settings
                var settings = SerializeToXml(xmlDoc, key);

                var exists = File.Exists(settingsAsXml);
                // First delete the file if it exists.
                if (exists)
                {
                    // The XML is serialized before this delete, so an exception during
                    // serialization leaves the existing file untouched.
                    File.Delete(settingsAsXml);
                }
                // Now create the file, which will wipe out any existing content inside if it alreay exists.
                using var writer = File.CreateText(settingsAsXml);

                // Write content.
                if (key == "")
                {
                    writer.Write(settings);
                }
                else
                {
                    writer.Write(unencrypted
                        ? settings
                        : EncryptText(settings, key));
                }
                // Flush it out to the disk.
                writer.Flush();

                // Close the file handle.
                writer.Close();
            }
            finally
            {
                xmlDoc.Dispose();
            }
        }

        /// <summary>
        /// Writes the device element and its key attribute, then the general setting, then a
        /// gateway container and a menu container, each in list order. It returns the text gathered
        /// in xmlDoc. Gateway order matters because LoadSettingsFromXml rebuilds the list by
        /// position.
        /// </summary>
        internal string SerializeToXml(StringWriterWithEncoding xmlDoc, string key)
        {
            XmlWriter writer = XmlWriter.Create(xmlDoc);
            try
            {
                // Write the Xml headers.
                writer.WriteStartDocument();
                //encrypt the setting string so it can't be read in notepad.

                //write the upload key to the xml. Overall encrypted in the end.
                writer.WriteStartElement(Constants.XmlDevice);
                // ConfigGuid is encrypted with the key here, while the general setting below is
                // written with an empty key, matching how LoadSettingsFromXml reads it.
                writer.WriteAttributeString(Constants.XmlAttKey, EncryptText(GeneralSetting.ConfigGuid, key));

                //write general setting
                GeneralSetting.WriteToXml(writer, "");
                writer.WriteStartElement(Constants.XmlGatewaySetting);

                foreach (var gSetting in _gatewaySettings)
                    gSetting.WriteToXml(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement(Constants.XmlMenuSetting);

                foreach (var fSetting in MenuSettings)
                    fSetting.WriteToXml(writer, key);

                writer.WriteEndElement();

                //finishing up writing xml file...
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            finally
            {
                // Closing the writer flushes its buffered output into xmlDoc before ToString reads
                // it.
                writer.Close();
            }
            return xmlDoc.ToString();
        }

    }
}
