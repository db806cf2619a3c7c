/*
 * Holds FTP or SFTP connection settings for a gateway and round-trips them through XML in the
 * shape the factory expects. That shape is an "ftpgateway" element carrying a deviceos attribute,
 * one child element per value, and an "importfilenamelayout" block of layout columns. User name
 * and password are written and read with the caller's key through the encrypted writer and reader,
 * while host, port, directory and the rest are stored plainly. ReadFromXml restores each value
 * with a default equal to the field initializer, so a missing element leaves that value as on a
 * new object.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using TalsaVio.XML;
using TalsaVio.Settings.DataLayout;

namespace TalsaVio.Settings.Gateway
{
	/// <summary>
	/// Summary description for FTPGatewaySetting.
	/// </summary>
	public class FTPGatewaySetting : IGatewaySetting
	{
        private int m_SyncIntervalMinutes = 5;
        private string m_Description = "";
        private List<ILayoutColumnSetting> m_FileNameLayout = new List<ILayoutColumnSetting>();
        private string m_Host = "";
        /// <summary>
        /// Port 21 is also the fallback ReadFromXml uses when no port element exists.
        /// </summary>
        private int m_Port = 21;
        private string m_Name = "";
        private string m_Password = "";
        private string m_Directory = @"/Minix";
        private bool m_UploadToRecordSubDirectory = false;
        private string m_User = "";
        private bool m_SFTPEnabled = false;

		#region IGatewaySetting Members

        public string Host
        {
            get { return m_Host; }
            set { m_Host = value; }
        }

        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        public string User
        {
            get { return m_User; }
            set { m_User = value; }
        }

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

        #endregion

        public override string ToString()
        {
            // Doubled braces emit literal braces around the list. Password and Description are
            // left out of the text.
            return string.Format("{{Host={0}, Port={1}, User={2}, Directory={3}, UploadToRecSubDir={4}, SyncInterval={5}, Name={6}, SFTPEnabled={7}}}",
                this.Host,
                this.Port,
                this.User,
                this.Directory,
                this.UploadToRecordSubDirectory,
                this.SyncIntervalMinutes,
                this.Name,
                this.SFTPEnabled);
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }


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

        #endregion

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public bool SFTPEnabled
        {
            get { return m_SFTPEnabled; }
            set { m_SFTPEnabled = value; }
        }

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
            writer.WriteStartElement("ftpgateway");
                        
            using(VelvimexXmlEncryptedWriter nw = new VelvimexXmlEncryptedWriter(writer))
            {
                // Comes after WriteStartElement but before any child element, as XmlWriter
                // requires for attributes. The factory reads this value to pick FTPGatewaySetting.
                writer.WriteAttributeString("deviceos", "ftpgateway");
                nw.WriteElement("host", Host);
                nw.WriteElement("directory", Directory);
                // User and password take the key and go through the encrypted path, so the
                // matching reads in ReadFromXml must use the encrypted reader with the same key.
                nw.WriteElement("user", User, key);
                nw.WriteElement("password", Password, key);
                // Port and the interval are written as numbers and come back through
                // Convert.ToInt32 on read.
                nw.WriteElement("port", Port);
                nw.WriteElement("syncintervalMinutes", SyncIntervalMinutes);
                nw.WriteElement("uploadtorecordsubdirectory", UploadToRecordSubDirectory);
                nw.WriteElement("sftpenabled", SFTPEnabled);
                nw.WriteElement("name", Name);
                nw.WriteElement("description", Description);
            }

            // The layout block is written after the encrypted writer's using block ends. It goes
            // straight to the underlying writer and stays inside the gateway element, which is
            // closed at the end.
            writer.WriteStartElement("importfilenamelayout");

            // write the layout for the import file ending types
            foreach (ILayoutColumnSetting lcs in this.FileNameLayout)
            {
                lcs.WriteToXml(writer, key);
            }

            writer.WriteEndElement();

            // Closes the "ftpgateway" element opened at the start; the end element just above
            // closes the layout block.
            writer.WriteEndElement();
        }

        public void ReadFromXml(XmlNode node, string key)
        {
            this.Host = VelvimexXmlReader.ReadElement(node, "host","");
            this.Directory = VelvimexXmlReader.ReadElement(node, "directory", @"/Minix");
            // Read with the encrypted reader and key to match how WriteToXml stored them, with an
            // empty string as the default.
            this.User = VelvimexXmlEncryptedReader.ReadElement(node, "user", "",key);
            this.Password = VelvimexXmlEncryptedReader.ReadElement(node, "password", "",key);
            this.Port = Convert.ToInt32(VelvimexXmlReader.ReadElement(node, "port", 21));
            this.SyncIntervalMinutes = Convert.ToInt32(VelvimexXmlReader.ReadElement(node, "syncintervalMinutes", 5));
            this.UploadToRecordSubDirectory = VelvimexXmlReader.ReadElement(node, "uploadtorecordsubdirectory", false);
            this.SFTPEnabled = VelvimexXmlReader.ReadElement(node, "sftpenabled", false);
            this.Name = VelvimexXmlReader.ReadElement(node, "name", "");
            this.Description = VelvimexXmlReader.ReadElement(node, "description", "");

            // Layout columns the factory returns as null are dropped. The rest are appended to the
            // current list, so columns held before the call remain.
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
