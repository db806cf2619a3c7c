using System.Xml;
using TalsaVio.Settings.General;
using TalsaVio.XML;

namespace TalsaVio.Settings.DataLayout
{
    /// <summary>
    /// Encapsulates an instance of a layout data column that holds static text.
    /// </summary>
    public class StaticTextColumnSetting : ILayoutColumnSetting
    {
        #region Properties

        private string text;
        /// <summary>
        /// Gets or sets the text this instance should hold.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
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
            encWriter.WriteElement(StrStandardXmlElements.COL_STATIC_TEXT_ELEMENT, this.Text, key);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads this instance from an XML node.
        /// </summary>
        /// <param name="node">The XmlNode that represents the static text column layout settings. Cannot be null.</param>
        /// <param name="key">Ignored.</param>
        public void ReadFromXml(XmlNode node, string key)
        {
            key = "";

            this.Text = VelvimexXmlEncryptedReader.ReadElement(node, StrStandardXmlElements.COL_STATIC_TEXT_ELEMENT, "", key);
        }

        #endregion
    }
}
