/*
 * Holds the settings for a Dropbox gateway and round-trips them through XML. WriteToXml emits a
 * "dropboxgateway" element tagged with a deviceos attribute, and GatewaySettingFactory matches
 * that attribute before calling ReadFromXml to restore the same child elements. The version and
 * access token are written and read with the caller's key through the encrypted writer and reader.
 * The other values go through plain elements. File name layout columns sit under
 * "importfilenamelayout": each column writes itself, and LayoutColumnFactory rebuilds them on
 * read.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using TalsaVio.XML;
using TalsaVio.Settings.DataLayout;

namespace TalsaVio.Settings.Gateway
{
    /// <summary>
    /// Summary description for DropboxGatewaySetting.
    /// </summary>
    public class DropboxGatewaySetting : IGatewaySetting
    {
        /// <summary>
        /// Five minutes, the same value ReadFromXml falls back to when the element is missing.
        /// </summary>
        private int m_SyncIntervalMinutes = 5;
        private string m_Description = "";
        private List<ILayoutColumnSetting> m_FileNameLayout = new List<ILayoutColumnSetting>();
        private string m_Name = "";
        private string m_DropboxVersion = "v2";
        private bool m_UploadToRecordSubDirectory = false;
        private bool m_CheckForDatabaseUpdate = false;
        /// <summary>
        /// Has no initializer, so Directory is null on a new object; ReadFromXml substitutes
        /// "/Minix" when the element is absent.
        /// </summary>
        private string m_Directory;
        private string m_AccessTokenV2;

        #region IGatewaySetting Members

        public string Directory
        {
            get { return m_Directory; }
            set { m_Directory = value; }
        }

        public bool UploadToRecordSubDirectory
        {
            get { return m_UploadToRecordSubDirectory; }
            set { m_UploadToRecordSubDirectory = value; }
        }

        public string DropboxVersion
        {
            // Returned in upper case, so the default "v2" reads back as "V2". The field keeps
            // whatever case was set, and WriteToXml stores the upper-cased form.
            get { return m_DropboxVersion.ToUpper(); }
            set { m_DropboxVersion = value; }
        }

        public string AccessTokenV2
        {
            get { return m_AccessTokenV2; }
            set { m_AccessTokenV2= value; }
        }

        #endregion


        #region IGatewaySetting Members


        public List<ILayoutColumnSetting> FileNameLayout
        {
            get { return m_FileNameLayout; }
            set { m_FileNameLayout = value; }
        }

        public int SyncIntervalMinutes
        {
            get { return m_SyncIntervalMinutes; }
            set { m_SyncIntervalMinutes = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        #endregion

        public override string ToString()
        {

            // Pads the shown token to a fixed width: a null token becomes empty, and anything
            // shorter than 35 characters is filled with '*', e.g. "abc" plus 32 asterisks.
            string accessToken = (this.AccessTokenV2 ?? String.Empty).PadRight(35, '*');

            // Only tokens longer than 35 characters reach here. A 50-character token shows its
            // first 35 characters followed by "...", while exactly 35 stays as is.
            if (accessToken.Length > 35 )
                accessToken = accessToken.Substring(0,35) + "...";

            return string.Format("Name: {0}, Description: {1}, Version: {2}, AccessUrl: {3},  Directory: {4}, SyncInterval: {5})", this.Name, this.Description, this.DropboxVersion, accessToken, this.Directory, this.SyncIntervalMinutes);
        }

        #region IGatewaySetting Members

        public bool CheckForDatabaseUpdate
        {
            get { return m_CheckForDatabaseUpdate; }
            set { m_CheckForDatabaseUpdate = value; }
        }

        #endregion

        #region ISetting Members

        public string GetClassName
        {
            get { return this.GetType().Name; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public void WriteToXml(XmlWriter writer, string key)
        {
            writer.WriteStartElement("dropboxgateway");
            // XmlWriter needs attributes before any child element, and the factory switches on
            // this value to choose the class when reading.
            writer.WriteAttributeString("deviceos", "dropboxgateway");

            using (VelvimexXmlEncryptedWriter nw = new VelvimexXmlEncryptedWriter(writer))
            {
                nw.WriteElement("name", Name);
                nw.WriteElement("description", Description);               
                // Passing the key sends this element through the encrypted path, so ReadFromXml
                // must read it with the encrypted reader and the same key.
                nw.WriteElement("dropboxversion", DropboxVersion, key); 
                nw.WriteElement("accesstoken", AccessTokenV2, key);        
                
                nw.WriteElement("directory", Directory);
                // XML element names are case-sensitive and must match the ones ReadFromXml looks
                // up, including the mixed-case "syncintervalMinutes".
                nw.WriteElement("syncintervalMinutes", SyncIntervalMinutes);
                nw.WriteElement("uploadtorecordsubdirectory", UploadToRecordSubDirectory);
                nw.WriteElement("checkfordatabaseupdate", CheckForDatabaseUpdate);
                


                // Layout columns go straight to the underlying writer, nested inside this gateway
                // element.
                writer.WriteStartElement("importfilenamelayout");

                // write the layout for the import file ending types
                foreach (ILayoutColumnSetting lcs in this.FileNameLayout)
                {
                    lcs.WriteToXml(writer, key);
                }

                writer.WriteEndElement();    
            }

            writer.WriteEndElement();
        }

        public void ReadFromXml(XmlNode node, string key)
        {
            // Missing elements fall back to defaults: an empty token, version "v2", directory
            // "/Minix", 5 minutes and false flags.
            this.AccessTokenV2 = VelvimexXmlEncryptedReader.ReadElement(node, "accesstoken", String.Empty, key);
            this.Name = VelvimexXmlReader.ReadElement(node, "name", "");
            this.Description = VelvimexXmlReader.ReadElement(node, "description", "");
            this.DropboxVersion = VelvimexXmlEncryptedReader.ReadElement(node, "dropboxversion", "v2", key);
            this.Directory = VelvimexXmlReader.ReadElement(node, "directory", "/Minix");
            this.SyncIntervalMinutes = Convert.ToInt32(VelvimexXmlReader.ReadElement(node, "syncintervalMinutes", 5));
            this.UploadToRecordSubDirectory = VelvimexXmlReader.ReadElement(node, "uploadtorecordsubdirectory", false);
            this.CheckForDatabaseUpdate = VelvimexXmlReader.ReadElement(node, "checkfordatabaseupdate", false);

            // Each column node under the layout element goes to the factory, and null results are
            // skipped. Columns are appended to the list already held, so any present before the
            // call are kept.
            foreach (XmlNode xf in node.SelectNodes("importfilenamelayout/" + StrStandardXmlElements.COLUMN))
            {
                ILayoutColumnSetting lcs = LayoutColumnFactory.CreateColumnSetting(xf, key);

                if (lcs != null)
                    m_FileNameLayout.Add(lcs);

            }

        }



        #endregion
    }
}
