using System;
using System.Collections.Generic;
using System.Xml;
using TalsaVio.Settings.General;
using TalsaVio.XML;

namespace TalsaVio.Settings.DataLayout
{
    /// <summary>
    /// Encapsulates an instance of a layout of output data in Json format.
    /// </summary>
    public class JsonDataLayoutSetting : IDataLayoutSetting
    {

        #region Properties

        /// <summary>
        /// This uses typeof rather than GetType, so a subclass still reports this class's name.
        /// </summary>
        private readonly string className = typeof(JsonDataLayoutSetting).Name;
        /// <summary>
        /// Gets the stored class name.
        /// </summary>
        /// <returns>The stored class name.</returns>
        public string GetClassName
        {
            get { return this.className; }
        }


        private string type;
        /// <summary>
        /// Gets or sets the type of this layout.
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }


        /// <summary>
        /// The list starts empty, so the getter returns null only after the setter has been given
        /// null.
        /// </summary>
        private List<ILayoutColumnSetting> dataLayoutColumns = new List<ILayoutColumnSetting>();
        /// <summary>
        /// Gets or sets the list of all layout columns, from left to right, in this data layout instance.
        /// </summary>
        public System.Collections.Generic.List<ILayoutColumnSetting> DataLayoutColumns
        {
            // This returns the live list, so callers adding or removing columns change this
            // instance directly.
            get { return this.dataLayoutColumns; }
            set { dataLayoutColumns = value; }
        }

        #endregion


        #region IPersistableSetting implementation

        /// <summary>
        /// Writes this instance to an XML document.
        /// </summary>
        /// <param name="writer">The XmlWriter that will point to the xml file. Cannot be null.</param>
        /// <param name="key">Ignored.</param>
        public void WriteToXml(System.Xml.XmlWriter writer, string key)
        {
            writer.WriteStartElement(StrStandardXmlElements.ACQUISITION);
            // The attribute carries the JSON layout constant rather than GetClassName. ReadFromXml
            // reads this same attribute into Type.
            writer.WriteAttributeString(StrStandardXmlElements.CLASSNAME_ATTRIBUTE,
                StrStandardXmlElements.DATALAYOUT_TYPE_JSON_VALUE);

            VelvimexXmlEncryptedWriter encWriter = new VelvimexXmlEncryptedWriter(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads this instance from an xml node.
        /// </summary>
        /// <param name="node">The XmlNode that represents the Json data layout settings. Cannot be null.</param>
        /// <param name="key">An optional key to decrypt the xml file.</param>
        public void ReadFromXml(XmlNode node, string key)
        {
            // The attribute name and constant here must stay the same as in WriteToXml.
            this.Type = VelvimexXmlEncryptedReader.ReadAttribute(node,
                StrStandardXmlElements.CLASSNAME_ATTRIBUTE,
                StrStandardXmlElements.DATALAYOUT_TYPE_JSON_VALUE,
                key);
        }
        #endregion                
    } // eoc

}
