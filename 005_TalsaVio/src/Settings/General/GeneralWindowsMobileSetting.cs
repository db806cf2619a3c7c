/*
 * Holds general settings for a Windows Mobile configuration and writes them to, or reads them
 * from, a "general" XML element through the encrypted writer and reader helpers. WriteToXml tags
 * the element with an xsi:type naming the Windows Mobile device OS, and ReadFromXml fills each
 * property from a child element, passing a default for each.
 */
using System;
using System.Xml;
using TalsaVio.XML;

namespace TalsaVio.Settings.General
{
	/// <summary>
	/// Summary description for GeneralWindowsMobileSetting.
	/// </summary>
	public class GeneralWindowsMobileSetting : IGeneralSetting
	{		
		private string m_ApplicationTitle = "Motoscan";
		private int m_Volume = 2;
		private string m_ConfigDescription = "";
		/// <summary>
		/// Each new instance gets a fresh random GUID, and ReadFromXml replaces it with the stored
		/// one.
		/// </summary>
		private string m_ConfigGuid = Guid.NewGuid().ToString();
		private int m_ConfigRevision = 1;
        private char m_DecimalSeperator = '.';

		#region IGeneralSetting Members

		public int Volume
		{
			get { return m_Volume; }
			set { m_Volume = value; }
		}

        public char DecimalSeperator
        {
            get { return m_DecimalSeperator; }
            set { m_DecimalSeperator = value; }
        }

		public int ConfigRevision
		{
			get { return m_ConfigRevision; }
			set { m_ConfigRevision = value; }
		}

		public string MinimumVersion
		{
            get { return "1.3.0.0"; }
		}

		public string ConfigGuid
		{
			get { return m_ConfigGuid; }
			set { m_ConfigGuid = value; }
		}

		#endregion

		#region ISetting Members

		public string GetClassName
		{
			// Uses the runtime type, so a subclass reports its own name.
			get { return this.GetType().Name;}
		}

		public string ApplicationTitle
		{
			get { return m_ApplicationTitle; }
			set { m_ApplicationTitle = value; }
		}

		public string ConfigDescription
		{
			get { return m_ConfigDescription; }
			set { m_ConfigDescription = value; }
		}

		public void WriteToXml(XmlWriter writer, string key)
		{
			writer.WriteStartElement("general");

			VelvimexXmlEncryptedWriter ws = new VelvimexXmlEncryptedWriter(writer);
			key = "";
			// The attribute must come before any child element, because XmlWriter only accepts
			// attributes while the start tag is open.
			writer.WriteAttributeString("xsi", "type", Constants.XmlSchemaInstance, SettingsManager.DeviceOs.WindowsMobile.ToString());
			ws.WriteElementString("configguid", ConfigGuid, key);
			ws.WriteElementString("configrevision", m_ConfigRevision.ToString(), key);
			ws.WriteElementString("configdescription", m_ConfigDescription, key);
			ws.WriteElementString("applicationtitle", m_ApplicationTitle, key);
			// The char is written as a one-character string, so ',' becomes ",".
			ws.WriteElementString("decimalseperator", Convert.ToString(m_DecimalSeperator), key);

			writer.WriteEndElement();
		}

		public void ReadFromXml(XmlNode node, string key)
		{
			key = "";
			this.ApplicationTitle = VelvimexXmlEncryptedReader.ReadElement(node, "applicationtitle", "Motoscan", key);

			this.ConfigDescription = VelvimexXmlEncryptedReader.ReadElement(node, "configdescription", "", key);
			this.ConfigGuid = VelvimexXmlEncryptedReader.ReadElement(node, "configguid", Guid.NewGuid().ToString(), key);
            this.ConfigRevision = Convert.ToInt32(VelvimexXmlEncryptedReader.ReadElement(node, "configrevision", 1, key));
            // Convert.ToChar needs exactly one character, so a stored "," gives ','; any other
            // length throws FormatException.
            this.DecimalSeperator = Convert.ToChar(VelvimexXmlEncryptedReader.ReadElement(node, "decimalseperator", ".", key));
		}


		#endregion
	}
}
