/*
 * Turns a field-setting XML node into a concrete setting object chosen by its Type attribute,
 * which is lower-cased so matching ignores case; text and photo types are created and filled by
 * their own ReadFromXml with the given key, and any other or missing type yields null.
 */
using System.Xml;
using System;

namespace TalsaVio.Settings.Field
{
    internal class FieldSettingFactory
    {
        public static IFieldSetting ReadFieldSetting(XmlNode node, string key)
        {
            string type = TalsaVio.XML.VelvimexXmlReader.ReadAttribute(node, "Type", "").ToLower();

            switch (type)
            {
                case "textfieldsetting":
                    TextFieldSetting textFieldSetting = new TextFieldSetting();
                    textFieldSetting.ReadFromXml(node, key);
                    return textFieldSetting;                   
                case "photofieldsetting":
                    PhotoFieldSetting photoFieldSetting = new PhotoFieldSetting();
                    photoFieldSetting.ReadFromXml(node, key);
                    return photoFieldSetting;                    
            }

            return null;
        }
    }
}
