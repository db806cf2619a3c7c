/*
 * Holds one menu page's id and auto-next flag and round-trips them through XML. WriteToXml emits a
 * standard page element with a device-independent OS attribute and two child elements, and
 * ReadFromXml reads the same two elements back from a node.
 */
using System.Xml;
using TalsaVio.XML;

namespace TalsaVio.Settings.Menu
{
    /// <summary>
    /// class which defines a standard page within a menu
    /// </summary>
    public class StandardMenuPageSetting : IMenuPage
    {
        public string GetClassName
        {
            get
            {
                // Uses the runtime type, so a subclass reports its own name.
                return GetType().Name;
            }
        }

        /// <summary>
        /// This default also serves as the fallback in ReadFromXml, which passes the current PageId
        /// when the element is absent.
        /// </summary>
        private string _PageId = VelvimexXmlEncryptedReader.XML_VALUE_MULTIPAGE_COMPLETE;
        public string PageId { get { return _PageId; } set { _PageId = value; } }
   
        public bool AutoNextOnOkValidation { get; set; }

        #region IXmlSerializable Members

        public void WriteToXml(XmlWriter writer, string key)
        {
            // The caller's key is discarded; ReadFromXml does the same, so both directions always
            // use the same empty key.
            key = "";
            // wenn der MenuViewer verschlüsselt geschrieben wird dann muß er auch verschlüsselt gelesen werden können !!
            VelvimexXmlEncryptedWriter tEncryptedWriter = new VelvimexXmlEncryptedWriter(writer);

            writer.WriteStartElement(VelvimexXmlEncryptedWriter.XML_TAG_STANDARD_MENE_PAGE);
            {
                writer.WriteAttributeString(VelvimexXmlEncryptedReader.XML_TAG_DEVICE_OS, VelvimexXmlEncryptedReader.XML_VALUE_DEVICE_OS_INDEPENDENT);
                tEncryptedWriter.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_PAGE_ID, PageId, key);        
                // Convert.ToString yields "True" or "False", which ReadFromXml parses back,
                // defaulting to false.
                tEncryptedWriter.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_AUTO_NEXT_PAGE_ON_OK_VALIDATION, System.Convert.ToString(AutoNextOnOkValidation), key);        
            }
            writer.WriteEndElement();
        }

        public void ReadFromXml(XmlNode node, string key)
        {
            key = "";
            PageId = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_PAGE_ID, PageId, key);
            AutoNextOnOkValidation = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_AUTO_NEXT_PAGE_ON_OK_VALIDATION, false, key);
        }

        #endregion
    }
}
