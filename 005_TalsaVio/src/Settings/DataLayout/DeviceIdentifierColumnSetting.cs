using System.Xml;
using TalsaVio.Settings.General;
using TalsaVio.XML;

namespace TalsaVio.Settings.DataLayout
{
    /// <summary>
    /// Encapsulates an instance of a layout data column that holds the MotoScan device's serial number.
    /// </summary>
    public class DeviceIdentifierColumnSetting : ILayoutColumnSetting
    {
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
            writer.WriteStartElement(StrStandardXmlElements.COLUMN);
            writer.WriteAttributeString(StrStandardXmlElements.CLASSNAME_ATTRIBUTE, GetClassName);

            new VelvimexXmlEncryptedWriter(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads this instance from an XML node.
        /// </summary>
        /// <param name="node">The XmlNode that represents the device identification column layout settings. Cannot be null.</param>
        /// <param name="key">Ignored.</param>
        public void ReadFromXml(XmlNode node, string key)
        {
            // no properties to read
        }

        #endregion
    }
}
