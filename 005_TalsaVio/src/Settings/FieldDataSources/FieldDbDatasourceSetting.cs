/*
 * Holds the settings for a database-backed datasource: a query, a description, an exception
 * message and whether to beep on a database exception. They are stored as a "datasource" element
 * through the encrypted writer and reader helpers. WriteToXml writes one value_type attribute and
 * then four child elements. ReadFromXml looks up the same four element names through the constants
 * on VelvimexXmlEncryptedWriter, so renaming a constant changes both sides together.
 */
using System;
using System.Xml;
using TalsaVio.XML;
using TalsaVio.Settings.FieldDatasources;




namespace TalsaVio.Settings.FieldDataSources
{
    public class FieldDbDatasourceSetting : IFieldDatasourceSetting
    {

        private bool _databaseExceptionBeep;
        private int _tag = -1;
        private string _dataExceptionMessage = "";
        private string _description = "";
        private string _identificator = "";        
        private string _query = "";
       



        public FieldDbDatasourceSetting()
        {
        }


        
        public bool DatabaseExceptionBeep
        {
            get
            {
                return _databaseExceptionBeep;
            }
            set
            {
                _databaseExceptionBeep = value;
            }
        }

        public string DataExceptionMessage
        {
            get
            {
                return _dataExceptionMessage;
            }
            set
            {
                _dataExceptionMessage = value;
            }
        }



        public string Query
        {
            get
            {
                return _query;
            }
            set
            {
                _query = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public void WriteToXml(XmlWriter writer, string key)
        {


            key = "";


            // The wrapper writes into the same underlying writer, so its elements land inside the
            // datasource element opened on the next line.
            VelvimexXmlEncryptedWriter encryptedWriter = new VelvimexXmlEncryptedWriter(writer);
            writer.WriteStartElement("datasource");
            // This attribute comes before the child elements, because XmlWriter rejects attributes
            // once element content has started.
            writer.WriteAttributeString("value_type", VelvimexXmlEncryptedWriter.StringValue);
            encryptedWriter.WriteElement(VelvimexXmlEncryptedWriter.ElementDescription, Description, key);
            encryptedWriter.WriteElement(VelvimexXmlEncryptedWriter.ElementQuery, _query, key);

            // Convert.ToString writes the bool as "True" or "False". The typed ReadElement
            // overload with a false default reads it back.
            encryptedWriter.WriteElement(VelvimexXmlEncryptedWriter.ElementExceptionMessageBeep, Convert.ToString(DatabaseExceptionBeep), key);
            encryptedWriter.WriteElement(VelvimexXmlEncryptedWriter.ElementExceptionMessage, _dataExceptionMessage, key);

            writer.WriteEndElement();

        }

        public void ReadFromXml(XmlNode node, string key)
        {


            key = "";


            // A missing description keeps the current Description, while a missing query or
            // message falls back to an empty string and a missing beep flag falls back to false.
            Description = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedWriter.ElementDescription, Description, key);
            this._query = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedWriter.ElementQuery, "", key);
            DatabaseExceptionBeep = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedWriter.ElementExceptionMessageBeep, false, key);



            this._dataExceptionMessage = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedWriter.ElementExceptionMessage, "", key);


        }
       
    }
}
