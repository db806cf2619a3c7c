using System;
using System.Xml;
using TalsaVio;
using TalsaVio.XML;

namespace TalsaVio.Settings.General
{

    /// <summary>
    /// General Settings for Android applications
    /// </summary>    
    [Serializable]
    public class GeneralAndroidSetting : IGeneralSetting
    {
        private string _ApplicationTitle = "SCUGA";
        /// <summary>
        /// Gets or sets the Application title
        /// </summary>
        /// <returns>Title for application</returns>
        public string ApplicationTitle
        {
            get { return _ApplicationTitle; }
            set { _ApplicationTitle = value; }
        }

        private int _Volume = 5;
        /// <summary>
        /// Gets or sets the volume used when playing sounds
        /// </summary>
        /// <returns>Volume in percent</returns>
        public int Volume
        {
            get { return _Volume; }
            set { _Volume = value; }
        }

        private char _decimalSeperator = Convert.ToChar(0);
        public char DecimalSeperator
        {
            get { return _decimalSeperator; }
            set { _decimalSeperator = value; }
        }

        private string _configDescription = "";
        /// <summary>
        /// The Description of this configuration which can be shown to the user
        /// </summary>
        /// <returns>Description of configuration</returns>
        public string ConfigDescription
        {
            get { return _configDescription; }
            set { _configDescription = value; }
        }

        private int _configRevision = 1;
        public int ConfigRevision
        {
            get { return _configRevision; }
            set { _configRevision = value; }
        }

        public string MinimumVersion
        {
            get { return "1.2.0"; }
        }

        private string _configGuid = Guid.NewGuid().ToString();
        public string ConfigGuid
        {
            get { return _configGuid; }
            set { _configGuid = value; }
        }


        /// <summary>
        /// The Name of this specific class
        /// </summary>
        /// <returns>The Name as String</returns>
        /// <remarks>
        /// This identifier is used when reading in the configuration profile.
        /// </remarks>
        public string GetClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }


        /// <summary>
        /// The Barcode Prefix used by the "KeyboardWedge(TM)" composed as a string of familiar escape sequences, hexadecimal- or octal-codes
        /// that represent the desired prefix characters.
        /// Examples: "\t" = TAB; "\xXX" = hex value XX; "\o\0\\" = three Character Prefix consisting of <NUL><NUL>\
        /// </summary>
        public string KeyboardWedgeScannerPrefix { get; set; } = "";

        /// <summary>
        /// Indicates if barcode contains AIM symbology
        /// </summary>
        public bool BarcodeContainsAIMSymbology { get; set; }

#region Serialization

        /// <summary>
        /// Produces the Xml-Output
        /// </summary>
        /// <param name="writer">The XmlTextWriter which performs the XML-Output</param>
        /// <param name="key">Key used to encrypt all writes as string</param>
        public void WriteToXml(System.Xml.XmlWriter writer, string key)
        {

            writer.WriteStartElement("General");

                var wr = new VelvimexXmlEncryptedWriter(writer);
                var velvimexWriter = new VelvimexXmlWriter(writer);
                
                key = "";

                // Device OS value
                writer.WriteAttributeString("xsi", "type", Constants.XmlSchemaInstance, SettingsManager.DeviceOs.Android.ToString());
                
            wr.WriteElementString("ConfigGuid", ConfigGuid, key);
            wr.WriteElementString("ConfigRevision", Convert.ToString(ConfigRevision), key);
            wr.WriteElementString("ConfigDescription", ConfigDescription, key);
            wr.WriteElementString("MinimumVersion", MinimumVersion, key);
            wr.WriteElementString("ApplicationTitle", ApplicationTitle, key);
            wr.WriteElementString("DecimalSeperator", _decimalSeperator.ToString(), key);
            velvimexWriter.WriteElementBase64("BarcodeContainsAIMSymbology", Convert.ToString(BarcodeContainsAIMSymbology));
            wr.WriteElementString("KeyboardWedgeScannerPrefix", Convert.ToString(KeyboardWedgeScannerPrefix), key);

            writer.WriteEndElement();

        }

        /// <summary>
        /// Reads in all XmlElements of the general node and creates an instance of this class
        /// </summary>
        /// <param name="node">Current XNode, this must be one of type general</param>
        /// <param name="key">Key used to encrypt all writes as string</param>
        public void ReadFromXml(System.Xml.XmlNode node, string key)
        {
            key = "";

            ApplicationTitle = VelvimexXmlEncryptedReader.ReadElement(node, "ApplicationTitle", "SCUGA", key);
            ConfigDescription = VelvimexXmlEncryptedReader.ReadElement(node, "ConfigDescription", "", key);
            _decimalSeperator = Convert.ToChar(VelvimexXmlEncryptedReader.ReadElement(node, "DecimalSeperator", Convert.ToString(Convert.ToChar(0)), key));

            ConfigRevision = Convert.ToInt32(VelvimexXmlEncryptedReader.ReadElement(node, "ConfigRevision", 1, key));

            ConfigGuid = VelvimexXmlEncryptedReader.ReadElement(node, "ConfigGuid", Guid.NewGuid().ToString(), key);

            KeyboardWedgeScannerPrefix = VelvimexXmlReader.ReadElement(node, "KeyboardWedgeScannerPrefix", "");
            BarcodeContainsAIMSymbology = Convert.ToBoolean(VelvimexXmlReader.ReadElementBase64(node, "BarcodeContainsAIMSymbology", "False"));

        }
#endregion

    }

}
