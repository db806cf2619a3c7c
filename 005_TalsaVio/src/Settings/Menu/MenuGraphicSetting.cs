/*
 * Holds the menu graphic file references for each device platform and moves them to and from XML.
 * Each setting class writes one graphics element tagged with its device OS and four child
 * elements, and reads those children back through the encrypted reader with the given key. The
 * factory reads the device OS attribute from a node, picks the matching class and has it fill
 * itself from that same node.
 */
using System.Xml;
using TalsaVio.XML;
using TalsaVio.Settings.Menu;

namespace TalsaVio.Settings.Menu
{
    /// <summary>
    /// Keeps one menu graphic string per Android screen density; each starts as an empty string,
    /// not null.
    /// </summary>
    public class MenuGraphicAndroidSetting : IMenuGraphicSetting
    {
        private string _MenuXhdpi = "";
        public string MenuXhdpi { get { return _MenuXhdpi; } set { _MenuXhdpi = value; } }
        private string _MenuHdpi = "";
        public string MenuHdpi { get { return _MenuHdpi; } set { _MenuHdpi = value; } }
        private string _MenuMdpi = "";
        public string MenuMdpi { get { return _MenuMdpi; } set { _MenuMdpi = value; } }
        private string _MenuLdpi = "";
        public string MenuLdpi { get { return _MenuLdpi; } set { _MenuLdpi = value; } }

        #region IXmlSerializable Members

        public string GetClassName
        {
            get
            {
                return GetType().Name;
            }
        }

        /// <summary>
        /// Writes the graphics element for this setting; the key parameter is not used while
        /// writing.
        /// </summary>
        public void WriteToXml(XmlWriter writer, string key)
        {
            writer.WriteStartElement(VelvimexXmlEncryptedWriter.XML_TAG_GRAPHICS);
            {
                // The device OS attribute must come before the child elements, because an
                // XmlWriter only accepts attributes while the start tag is still open.
                writer.WriteAttributeString(VelvimexXmlEncryptedReader.XML_TAG_DEVICE_OS, SettingsManager.DeviceOs.Android.ToString());
                writer.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_XHDPI, MenuXhdpi);
                writer.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_HDPI, MenuHdpi);
                writer.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_MDPI, MenuMdpi);
                writer.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_LDPI, MenuLdpi);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Fills all four densities from the node's children with the key, passing an empty string
        /// as the default for each read.
        /// </summary>
        public void ReadFromXml(XmlNode node, string key)
        {
            MenuXhdpi = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_XHDPI, "", key);
            MenuHdpi = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_HDPI, "", key);
            MenuMdpi = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_MDPI, "", key);
            MenuLdpi = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_LDPI, "", key);
        }

        #endregion
    }
}

namespace TalsaVio.Settings.Menu
{
    /// <summary>
    /// Turns a graphics node into the platform-specific setting that its device OS attribute names.
    /// </summary>
    internal static class MenuGraphicSettingFactory
    {
        public static IMenuGraphicSetting CreateGraphicSetting(XmlNode node, string key)
        {
            // The attribute is read with an empty default and lowercased before the match, so the
            // case labels must be lowercase constants; a missing attribute gives an empty string
            // and matches neither case.
            switch (VelvimexXmlReader.ReadAttribute(node, VelvimexXmlEncryptedReader.XML_TAG_DEVICE_OS, "").ToLower())
            {
                case VelvimexXmlEncryptedReader.XML_VALUE_WINDOWS_MOBILE:
                    {
                        MenuGraphicWindowsMobileSetting tMenuSetting = new MenuGraphicWindowsMobileSetting();
                        // The new setting reads from the same node whose attribute chose it, so
                        // its child elements must sit directly under that node.
                        tMenuSetting.ReadFromXml(node, key);
                        return tMenuSetting;
                    }
                case VelvimexXmlEncryptedReader.XML_VALUE_ANDROID:
                    {
                        MenuGraphicAndroidSetting tMenuSetting = new MenuGraphicAndroidSetting();
                        tMenuSetting.ReadFromXml(node, key);
                        return tMenuSetting;
                    }
            }

            // An unknown or missing device OS gives null, so callers must check the result before
            // using it.
            return null;
        }
    }
}

namespace TalsaVio.Settings.Menu
{
    /// <summary>
    /// Keeps focused and normal menu icons for VGA and QVGA screens; each starts as an empty
    /// string.
    /// </summary>
    public class MenuGraphicWindowsMobileSetting : IMenuGraphicSetting
    {
        private string _MenuVgaFocusedIcon = "";
        public string MenuVgaFocusedIcon { get { return _MenuVgaFocusedIcon; } set { _MenuVgaFocusedIcon = value; } }
        private string _MenuVgaIcon = "";
        public string MenuVgaIcon { get { return _MenuVgaIcon; } set { _MenuVgaIcon = value; } }
        private string _MenuQvgaFocusedIcon = "";
        public string MenuQvgaFocusedIcon { get { return _MenuQvgaFocusedIcon; } set { _MenuQvgaFocusedIcon = value; } }
        private string _MenuQvgaIcon = "";
        public string MenuQvgaIcon { get { return _MenuQvgaIcon; } set { _MenuQvgaIcon = value; } }

        #region IXmlSerializable Members

        public string GetClassName
        {
            get
            {
                return GetType().Name;
            }
        }

        /// <summary>
        /// Writes the same graphics element as the Android class, with a different device OS
        /// attribute and the four icon tags.
        /// </summary>
        public void WriteToXml(XmlWriter writer, string key)
        {
            writer.WriteStartElement(VelvimexXmlEncryptedWriter.XML_TAG_GRAPHICS);
            {
                writer.WriteAttributeString(VelvimexXmlEncryptedReader.XML_TAG_DEVICE_OS, SettingsManager.DeviceOs.WindowsMobile.ToString());
                writer.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_MENE_VGA_FOCUSED_ICON, MenuVgaFocusedIcon);
                writer.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_MENE_VGA_ICON, MenuVgaIcon);
                writer.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_MENE_QVGA_FOCUSED_ICON, MenuQvgaFocusedIcon);
                writer.WriteElementString(VelvimexXmlEncryptedReader.XML_TAG_MENE_QVGA_ICON, MenuQvgaIcon);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Fills all four icons from the node's children with the key, passing an empty string as
        /// the default for each read.
        /// </summary>
        public void ReadFromXml(XmlNode node, string key)
        {
            MenuVgaFocusedIcon = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_MENE_VGA_FOCUSED_ICON, "", key);
            MenuVgaIcon = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_MENE_VGA_ICON, "", key);
            MenuQvgaFocusedIcon = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_MENE_QVGA_FOCUSED_ICON, "", key);
            MenuQvgaIcon = VelvimexXmlEncryptedReader.ReadElement(node, VelvimexXmlEncryptedReader.XML_TAG_MENE_QVGA_ICON, "", key);
        }

        #endregion
    }
}
