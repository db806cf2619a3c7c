/*
 * Holds the file and sync settings of a gateway and saves them to or loads them from XML.
 * WriteToXml emits a GatewaySetting element with Type and deviceos attributes, one child element
 * per property through the encrypted writer, then a FileNameLayout element holding each layout
 * column. ReadFromXml reads the same element names back and rebuilds the column list through
 * LayoutColumnFactory. The fallback values passed to each read match the constructor's defaults,
 * so an absent element leaves the value a new instance would have.
 */
using TalsaVio.Settings.DataLayout;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using TalsaVio.Settings.General;
using TalsaVio.XML;

namespace TalsaVio.Settings.Gateway
{
    public class WMDCGatewaySetting : IGatewaySetting
    {
        private bool fAppendFixedFileName;  //append fixed file name with variable name file path
        private bool fAppendToExisitingFile; 

        /// <summary>
        /// fCheckForConfigurationUpdate, fCheckForDatabaseUpdate and fUseIdentifierSubdirectories
        /// are not assigned in the constructor, so they start false, the same value ReadFromXml
        /// falls back to for each.
        /// </summary>
        private bool fCheckForConfigurationUpdate;
        private string fCheckForConfigurationUpdateName;

        private bool fCheckForDatabaseUpdate;

        private string fDescription;

        private List<ILayoutColumnSetting> fFileNameLayout; //file name layout collection 

        private string fName;
        private string fFileRootDirectory;
        private bool fSyncTimeOnDocking;
        private bool fUseIdentifierSubdirectories;  

        public WMDCGatewaySetting()
        {
            fAppendFixedFileName = true;
            fAppendToExisitingFile = true;
            fCheckForConfigurationUpdateName = "";
            fDescription = "";
            // Starts as an empty list rather than null so WriteToXml can enumerate it and
            // ReadFromXml can add to it on a fresh instance.
            fFileNameLayout = new List<ILayoutColumnSetting>();
            fName = "";
            // The same constant is the fallback ReadFromXml uses when the FileRootDirectory
            // element is missing.
            fFileRootDirectory = Globals.INTERNAL_STORAGE_ROOT;
            fSyncTimeOnDocking = true;
        }

        //append to an existing file
        public bool AppendToExisitingFile
        {
            get { return fAppendToExisitingFile; }
            set { fAppendToExisitingFile = value; }
        }

        //user subfolders for each device ID
        public bool UseIdentifierSubdirectories
        {
            get { return fUseIdentifierSubdirectories; }
            set { fUseIdentifierSubdirectories = value; }
        }

        //check for new wmdc configuration file on sync
        public bool CheckForConfigurationUpdate
        {
            get { return fCheckForConfigurationUpdate; }       //get check for new configuration on sync
            set { fCheckForConfigurationUpdate = value; }             //set check for new configuration on sync
        }

        //new wmdc configuration file name
        public string CheckForConfigurationUpdateName
        {
            get { return fCheckForConfigurationUpdateName; }       //get get check for newconfiguration file setting
            set { fCheckForConfigurationUpdateName = value; }             //set get check for newconfiguration file setting
        }

        //check for new database file on sync
        public bool CheckForDatabaseUpdate
        {
            get { return fCheckForDatabaseUpdate; }       //get check for new database file 
            set { fCheckForDatabaseUpdate = value; }             //set check for new database file 
        }

        //gateway sync time on sync
        public bool SyncTimeOnDocking
        {
            get { return fSyncTimeOnDocking; }
            set { fSyncTimeOnDocking = value; }
        }

        //file root directory
        public string FileRootDirectory
        {
            get { return fFileRootDirectory; }
            set { fFileRootDirectory = value; }
        }

        //append fixed string to filename string
        public bool AppendFixedFileName
        {
            get { return fAppendFixedFileName; }
            set { fAppendFixedFileName = value; }
        }


        //file name layout columns
        public List<ILayoutColumnSetting> FileNameLayout
        {
            get { return fFileNameLayout; }
            // The setter replaces the list reference itself; assigning null would make the foreach
            // in WriteToXml and the Add in ReadFromXml throw.
            set { fFileNameLayout = value; }
        }

        //gateway setting identifier name
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// Uses the runtime type, so a derived class would report its own name rather than
        /// WMDCGatewaySetting.
        /// </summary>
        public string GetClassName { get { return (this.GetType()).Name; } }

        //cateway setting Description
        public string Description
        {
            get
            {
                return fDescription;
            }
            set
            {
                fDescription = value;
            }
        }

        //sync interval
        public int SyncIntervalMinutes
        {
            get
            {
                // Always zero, and the setter discards its value, so a read after any assignment
                // still returns 0.
                return 0;
            }
            set
            {
                //not used for wmdc gateways
            }
        }

        #region Interface functions
        //write properties to the XML writer
        public void WriteToXml(XmlWriter writer, string key)
        {
            // Only the simple property elements go through enc_writer; the start and end elements
            // and the column settings are written straight on the underlying writer.
            VelvimexXmlEncryptedWriter enc_writer = new VelvimexXmlEncryptedWriter(writer);
            // Replacing key before any write means the caller's key never reaches the element
            // writer or the column writers; ReadFromXml does the same, so writing and reading use
            // the same key value.
            key = "";

            writer.WriteStartElement("GatewaySetting");
            // Neither the Type nor the deviceos attribute is read back by ReadFromXml.
            writer.WriteAttributeString("Type", "WMDCGatewaySetting");
            writer.WriteAttributeString("deviceos", "wmdesktop");

            enc_writer.WriteElement("Name", Name, key);
            enc_writer.WriteElement("Description", Description, key);
            enc_writer.WriteElement("FileRootDirectory", FileRootDirectory, key);   
            // The element is named AppendToExistingFile while the property is spelled differently;
            // ReadFromXml uses the same element name, so the two sides must change together.
            enc_writer.WriteElement("AppendToExistingFile", AppendToExisitingFile, key);
            enc_writer.WriteElement("AppendFixedFileName", AppendFixedFileName, key);
            enc_writer.WriteElement("UseIdentifierSubdirectories", UseIdentifierSubdirectories, key);

            enc_writer.WriteElement("CheckForConfigurationUpdate", CheckForConfigurationUpdate, key);
            enc_writer.WriteElement("CheckForConfigurationUpdateName", CheckForConfigurationUpdateName, key);

            enc_writer.WriteElement("CheckForDatabaseUpdate", CheckForDatabaseUpdate, key);

            enc_writer.WriteElement("SyncTimeOnDocking", SyncTimeOnDocking, key);

            // Columns are nested under a single FileNameLayout element, which ReadFromXml finds
            // with the relative path FileNameLayout/ plus the column element name.
            writer.WriteStartElement("FileNameLayout");

            foreach(ILayoutColumnSetting columnsetting in FileNameLayout)
            {   
                columnsetting.WriteToXml(writer, key);
            }
            writer.WriteEndElement();

            // Closes GatewaySetting; the end element for FileNameLayout must come first so the
            // column list stays nested inside it.
            writer.WriteEndElement();
        }

        //Set properties from the XML node
        public void ReadFromXml(XmlNode node, string key)
        {
            // Same replacement as in WriteToXml, so every element and each column is read with the
            // empty key whatever the caller passed.
            key = "";

            Name = VelvimexXmlEncryptedReader.ReadElement(node, "Name", "", key);
            Description = VelvimexXmlEncryptedReader.ReadElement(node, "Description", "", key);
            
            AppendToExisitingFile = VelvimexXmlEncryptedReader.ReadElement(node, "AppendToExistingFile", true, key);

            AppendFixedFileName = VelvimexXmlEncryptedReader.ReadElement(node, "AppendFixedFileName", true, key);

            UseIdentifierSubdirectories = VelvimexXmlEncryptedReader.ReadElement(node, "UseIdentifierSubdirectories", false, key);

            FileRootDirectory = VelvimexXmlEncryptedReader.ReadElement(node, "FileRootDirectory", Globals.INTERNAL_STORAGE_ROOT, key);

            CheckForConfigurationUpdate = VelvimexXmlEncryptedReader.ReadElement(node, "CheckForConfigurationUpdate", false, key);
            CheckForConfigurationUpdateName = VelvimexXmlEncryptedReader.ReadElement(node, "CheckForConfigurationUpdateName", "", key);

            CheckForDatabaseUpdate = VelvimexXmlEncryptedReader.ReadElement(node, "CheckForDatabaseUpdate", false, key);
            
            SyncTimeOnDocking = VelvimexXmlEncryptedReader.ReadElement(node, "SyncTimeOnDocking", true, key);

            // Columns are appended to whatever FileNameLayout already holds, so reading into an
            // instance that already has columns keeps the old ones ahead of the new.
            foreach (XmlNode columnNode in node.SelectNodes("FileNameLayout/" + StrStandardXmlElements.COLUMN))
            {
                ILayoutColumnSetting col = LayoutColumnFactory.CreateColumnSetting(columnNode, key);

                // A null from the factory is skipped, so this loop never adds a null entry to the
                // layout list.
                if (col != null)
                {
                    FileNameLayout.Add(col);
                }
            }
        }
        #endregion
    }
}
