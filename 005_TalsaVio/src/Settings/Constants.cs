namespace TalsaVio.Settings
{
    /// <summary>
    /// Element and attribute names of the device configuration XML.
    /// </summary>
    public static class Constants
    {
        public const string XmlDevice = "Device";
        public const string XmlMasterNode = "Device";
        /// <summary>
        /// An XPath, not an element name: the first child element of Device, whatever it is called.
        /// </summary>
        public const string XmlRootNode = "Device/*[1]";
        public const string XmlAttKey = "Key";
        public const string XmlGatewaySetting = "GatewaySettings";
        public const string XmlMenuSetting = "MenuSettings";

        public const string XmlMenuDataEntry = "Menu";
        /// <summary>
        /// A qualified attribute name; its xsi prefix has to be bound to XmlSchemaInstance, as the
        /// menu writers do.
        /// </summary>
        public const string XmlMenuType = "xsi:type";
        public const string XmlSchemaInstance = "http://www.w3.org/2001/XMLSchema-instance";
        public const string XmlTimeAndDate = "TimeAndDateMenu";
        public const string Xml_DialogTitle = "DialogTitle";
        public const string XmlMenuTitle = "MenuTitle";
        public const string XmlMenuGuid = "MenuGuid";
        public const string Xml_MenuShow = "Show";

        public const string XmlMenuGraphic = "MenuGraphic";
        /// <summary>
        /// These lowercase values equal the xsi:type cases matched in GeneralSettingFactory.
        /// </summary>
        public const string XmlMenuGraphicWindowsMobile = "windowsmobile";
        public const string XmlMenuGraphicAndroid = "android";
    }
}
