using System.Xml;
using TalsaVio.XML;

namespace TalsaVio.Settings.DataLayout
{
    /// <summary>
    /// Encapsulates an instance of a layout data column that holds the value of an active field.
    /// </summary>
    public class FieldColumnSetting : ILayoutColumnSetting
    {
        #region Properties

        private string fieldGuid;
        /// <summary>
        /// Gets or sets the GUID of the field whose value this instance should hold.
        /// </summary>
        public string FieldGuid
        {
            get { return fieldGuid; }
            set { fieldGuid = value; }
        }
        
        #endregion


        #region ILayoutColumnSetting implementation

        /// <summary>
        /// Gets the class name.
        /// </summary>
        public string GetClassName
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Writes this instance to an XML document.
        /// </summary>
        /// <param name="writer">The XmlTextWriter that points to the xml file. Cannot be null.</param>
        /// <param name="key">Ignored.</param>
        public void WriteToXml(XmlWriter writer, string key)
        {
            key = "";

            writer.WriteStartElement(StrStandardXmlElements.COLUMN);
            writer.WriteAttributeString(StrStandardXmlElements.CLASSNAME_ATTRIBUTE, GetClassName);

            VelvimexXmlEncryptedWriter encWriter = new VelvimexXmlEncryptedWriter(writer);
            encWriter.WriteElement(StrStandardXmlElements.COL_FIELD_GUID_ELEMENT, this.fieldGuid, key);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads this instance from an XML node.
        /// </summary>
        /// <param name="node">The XmlNode that represents the field column layout settings. Cannot be null.</param>
        /// <param name="key">Ignored.</param>
        public void ReadFromXml(XmlNode node, string key)
        {
            key = "";

            this.FieldGuid = VelvimexXmlEncryptedReader.ReadElement(node, StrStandardXmlElements.COL_FIELD_GUID_ELEMENT, "", key);
        }

        #endregion
    }
}
