/*
 * Builds a general setting from a configuration node by reading its xsi:type attribute in lower
 * case and creating the matching Windows Mobile or Android setting, which then fills itself from
 * the same node.
 */
using System;
using System.Xml;
using TalsaVio;
using TalsaVio.Settings;

namespace TalsaVio.Settings.General
{
    internal class GeneralSettingFactory
    {
        public static TalsaVio.Settings.General.IGeneralSetting CreateGeneralSetting(System.Xml.XmlNode node, string key)
        {
            // A missing attribute yields "", which matches no case.
            string type = TalsaVio.XML.VelvimexXmlReader.ReadAttribute(node, "xsi:type", "").ToLower();
            IGeneralSetting sett = null;
            switch (type.ToLower())
            {
                case "windowsmobile":
                    {
                        sett = new GeneralWindowsMobileSetting();
                        sett.ReadFromXml(node, key);
                        break;
                    }
                case "android":
                    {
                        sett = new GeneralAndroidSetting();
                        sett.ReadFromXml(node, key);
                        break;
                    }
            }
            // Stays null for an unknown or missing type, so callers must check.
            return sett;
        }
    }
}
