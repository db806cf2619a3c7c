/*
 * Holds a pick-list field's title, its pick-list key and an identifier, and saves them to and
 * loads them from XML. The constructor gives each new instance a fresh GUID string, and
 * ReadFromXml then replaces it with the stored one. WriteToXml emits a "field" element with
 * value_type and guid attributes and field_title and pick_list_key child elements, and ReadFromXml
 * reads them back by the same names, so both sides must change together.
 */
using System;
using System.Xml;
using TalsaVio.Settings.FieldDatasources;
using TalsaVio.XML;

namespace TalsaVio.Settings.Field
{
    public class PickListFieldSetting : IBaseFieldSetting
    {
        private string _fieldTitle;
        private string _menuPageId;
        private string _fieldSettingGuid = "";
        
        
        public PickListFieldSetting()
        {
            FieldSettingGuid = Guid.NewGuid().ToString();
        }


        public string FieldTitle
        {
            get
            {
                return _fieldTitle;
            }
            set
            {
                _fieldTitle = value;
            }
        }

        /// <summary>
        /// Uses the runtime type, so a subclass reports its own class name rather than
        /// PickListFieldSetting.
        /// </summary>
        public string GetClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        public string FieldSettingGuid
        {
            get
            {
                return _fieldSettingGuid;
            }
            set
            {
                _fieldSettingGuid = value;
            }
        }
        public string MenuPageId
        {
            get
            {
                return _menuPageId;
            }
            set
            {
                _menuPageId = value;
            }
        }

        public void WriteToXml(XmlWriter writer, string key)
        {
            key = "";
            
            writer.WriteStartElement("field");

            //common for all fields in Matrix, no encryption
            writer.WriteAttributeString("value_type", "string");
            // Attributes have to be written before any child element, because XmlWriter cannot add
            // attributes once element content has started.
            writer.WriteAttributeString("guid", FieldSettingGuid);                        
            writer.WriteElementString("field_title", FieldTitle);
            writer.WriteElementString("pick_list_key", MenuPageId);            

            writer.WriteEndElement();

        }

       

        public void ReadFromXml(XmlNode node, string key)
        {
            // A missing guid attribute yields an empty string, which overwrites the GUID set by
            // the constructor.
            FieldSettingGuid = VelvimexXmlReader.ReadAttribute(node, "guid", "");
            FieldTitle = VelvimexXmlReader.ReadElement(node, "field_title", "");
            // The current MenuPageId is the fallback, so a missing pick_list_key keeps the
            // existing value, whereas a missing field_title becomes an empty string.
            MenuPageId = VelvimexXmlReader.ReadElement(node, "pick_list_key", MenuPageId);
        }

     
        
    }
}
