using System.Xml;
using TalsaVio.Settings.General;
using TalsaVio.XML;

namespace TalsaVio.Settings.DataLayout
{
    /// <summary>
    /// Encapsulates an instance of a layout data column that holds the name of the currently active menu.
    /// </summary>
    public class MenuIdentifierColumnSetting : ILayoutColumnSetting
    {
        #region Properties

        private string menuIdentifiere;
        /// <summary>
        /// Gets or sets the name that identifies the MotoScan menu.
        /// </summary>
        public string MenuIdentifer
        {
            get { return menuIdentifiere; }
            set { menuIdentifiere = value; }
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
            encWriter.WriteElement(StrStandardXmlElements.COL_MENUID_ELEMENT, MenuIdentifer, key);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads this instance from an XML node.
        /// </summary>
        /// <param name="node">The XmlNode that represents the menu identification column layout settings. Cannot be null.</param>
        /// <param name="key">Ignored.</param>
        public void ReadFromXml(XmlNode node, string key)
        {
            key = "";

            this.MenuIdentifer = VelvimexXmlEncryptedReader.ReadElement(node, StrStandardXmlElements.COL_MENUID_ELEMENT, "", key);
        }

        #endregion
    }
}
