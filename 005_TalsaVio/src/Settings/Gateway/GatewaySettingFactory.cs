/*
 * Chooses and fills the gateway settings class for an XML node from its deviceos attribute. It
 * returns null when the attribute is missing or names no known gateway.
 */
using System.Xml;
using TalsaVio;
using TalsaVio.XML;
using System;

namespace TalsaVio.Settings.Gateway
{

    internal class GatewaySettingFactory
    {
        public static IGatewaySetting CreateGatewaySetting(XmlNode node, string key)
        {
            // Lower-casing makes the match case-insensitive, so "FTPGateway" also selects the FTP
            // settings. A missing attribute becomes an empty string, matches no case and ends in
            // null.
            string deviceOs = TalsaVio.XML.VelvimexXmlReader.ReadAttribute(node, "deviceos", "").ToLower();

            switch (deviceOs)
            {
                case ("wmdesktop"):
                    WMDCGatewaySetting wgs = new WMDCGatewaySetting();
                    wgs.ReadFromXml(node, key);
                    return wgs;

                case ("ftpgateway"):
                    FTPGatewaySetting fgs = new FTPGatewaySetting();
                    fgs.ReadFromXml(node, key);
                    return fgs;

                case ("dropboxgateway"):
                    DropboxGatewaySetting dgs = new DropboxGatewaySetting();
                    dgs.ReadFromXml(node, key);
                    return dgs;
            }

            return null;
        }
    }
}
