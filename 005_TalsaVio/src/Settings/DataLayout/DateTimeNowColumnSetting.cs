using System.Xml;
using TalsaVio.Settings.General;
using TalsaVio.XML;

namespace TalsaVio.Settings.DataLayout
{
    /// <summary>
    /// Encapsulates an instance of a layout data column that holds a dynamic date/time value.
    /// </summary>
    public class DateTimeNowColumnSetting : ILayoutColumnSetting
    {
        #region Properties

        private string dateFormat;
        /// <summary>
        /// Gets or sets a format string specifying how the date/time should be formatted.
        /// </summary>
        public string DateFormat
        {
            get { return this.dateFormat; }
            set { this.dateFormat = value; }
        }

        private bool universalTime;
        /// <summary>
        /// Gets or sets a setting specifying whether the date/time should be formatted as universal time
        /// or local time.
        /// </summary>
        public bool UniversalTime
        {
            get { return universalTime; }
            set { universalTime = value; }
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
            encWriter.WriteElement(StrStandardXmlElements.COL_DATE_TIME_FORMAT_ELEMENT, this.dateFormat, key);
            encWriter.WriteElement(StrStandardXmlElements.COL_DATE_TIME_KEEP_UTC_ELEMENT, 
                                    System.Convert.ToBoolean(this.UniversalTime), key);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads this instance from an XML node.
        /// </summary>
        /// <param name="node">The XmlNode that represents the date/time column layout settings. Cannot be null.</param>
        /// <param name="key">Ignored.</param>
        public void ReadFromXml(XmlNode node, string key)
        {
            key = "";

            this.DateFormat = VelvimexXmlEncryptedReader.ReadElement(node, StrStandardXmlElements.COL_DATE_TIME_FORMAT_ELEMENT, "", key);
            this.UniversalTime = VelvimexXmlEncryptedReader.ReadElement(node, StrStandardXmlElements.COL_DATE_TIME_KEEP_UTC_ELEMENT, false, key);
        }

        #endregion
    }
}
