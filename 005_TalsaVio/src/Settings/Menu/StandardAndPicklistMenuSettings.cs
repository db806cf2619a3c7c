using System;
using System.Collections.Generic;
using System.Xml;
using TalsaVio;
using TalsaVio.XML;

namespace TalsaVio.Settings.Menu
{
    /// <summary>
    /// Menu Settings for a Standard Menu without Page-Item
    /// </summary>
    public class StandardMenuSetting : IMenuSetting
    {

        private string m_DialogTitle = "";
        /// <summary>
        /// The Title of the Menu which will be displayed
        /// </summary>
        /// <remarks>Invalid Characters will be sanitized by Setting Configuration Validation</remarks>
        public string DialogTitle
        {
            get
            {
                return m_DialogTitle;
            }
            set
            {
                m_DialogTitle = value;
            }
        }

        private string m_Identifier = "";
        /// <summary>
        /// The Identifier of the menu setting
        /// </summary>
        /// <remarks>
        /// The Identifier must be unique in current scope. Scope means all Menu settings of current
        /// configuration as well as settings for current company
        /// </remarks>
        public string Identifier
        {
            get
            {
                return m_Identifier;
            }
            set
            {
                m_Identifier = value;
            }
        }

        /// <summary>
        /// True for a new instance. ReadFromXml falls back to false when no Show element is
        /// present.
        /// </summary>
        private bool m_Show = true;
        /// <summary>
        /// Indicates if the menu will appear in the main menu
        /// </summary>
        public bool Show
        {
            get
            {
                return m_Show;
            }
            set
            {
                m_Show = value;
            }
        }

        private string m_MenuTitle = "";
        /// <summary>
        /// The Menu Title which will be displayed in the main menu screen.
        /// </summary>
        /// <remarks>Invalid Characters will be sanitized by Setting Configuration Validation</remarks>
        public string MenuTitle
        {
            get
            {
                return m_MenuTitle;
            }
            set
            {
                m_MenuTitle = value;
            }
        }

        /// <summary>
        /// Builds a List of all MenuPages on this menu
        /// </summary>
        /// <returns>New List of Menu Pages</returns>
        public List<Menu.IMenuPage> MenuPages
        {
            // A new empty list on every call. Items added to it are lost, and this menu type has
            // no pages.
            get
            {
                return new List<IMenuPage>();
            }
        }

        /// <summary>
        /// Declared as IBaseFieldSetting, but WriteToXml casts every entry to IFieldSetting.
        /// Storing any other implementation throws InvalidCastException on write.
        /// </summary>
        private List<TalsaVio.Settings.Field.IBaseFieldSetting> m_FieldSettings = new List<TalsaVio.Settings.Field.IBaseFieldSetting>();

        /// <summary>
        /// The Field Properties of the menu
        /// </summary>
        /// <remarks>
        /// Html Setting
        /// </remarks>
        public List<TalsaVio.Settings.Field.IBaseFieldSetting> FieldSettings
        {
            get
            {
                return m_FieldSettings;
            }
            set
            {
                m_FieldSettings = value;
            }
        }

        /// <summary>
        /// The Name of this specific class
        /// </summary>
        /// <returns>The Name as String</returns>
        public string GetClassName
        {
            get
            {
                // The runtime type name, so a subclass reports its own name.
                return this.GetType().Name;
            }
        }

        private bool m_AutoSaveWhenComplete;

        /// <summary>
        /// Indicates, whether the value of the last field is immediatly processed to the TransactionManager and  the whole
        /// process is restarted automatically or not. False by default.
        /// </summary>
        /// <returns>Contents of XML Value Tag as Boolean value</returns>
        public bool AutoSaveWhenComplete
        {
            get
            {
                return m_AutoSaveWhenComplete;
            }
            set
            {
                m_AutoSaveWhenComplete = value;
            }
        }

        private bool m_ConfirmToFinishRegistration;

        /// <summary>
        /// Defines, whether the saving of final data has to be confirmed by the user before sending it to host
        /// </summary>
        /// <returns>Boolean indicating wheter confirmation is required</returns>
        /// <remarks>Default value is false</remarks>
        public bool ConfirmToFinishRegistration
        {
            get
            {
                return m_ConfirmToFinishRegistration;
            }
            set
            {
                m_ConfirmToFinishRegistration = value;
            }
        }

        /// <summary>
        /// Windows Mobile graphic by default; ReadFromXml replaces it only when the MenuGraphic
        /// node yields a setting.
        /// </summary>
        private TalsaVio.Settings.Menu.IMenuGraphicSetting m_MenuGraphicSetting = new MenuGraphicWindowsMobileSetting();

        /// <summary>
        /// The graphic setting for this menue.
        /// </summary>
        public Menu.IMenuGraphicSetting MenuGraphicSetting
        {
            get { return m_MenuGraphicSetting; }
            set { m_MenuGraphicSetting = value; }
        }

        /// <summary>
        /// A fresh GUID per instance until ReadFromXml or a caller replaces it.
        /// </summary>
        private string m_MenuGuid = Guid.NewGuid().ToString();
        /// <summary>
        /// Guid for this Menu
        /// </summary>
        /// <value>Guid</value>
        /// <returns>Guid</returns>
        public string MenuGuid
        {
            get { return m_MenuGuid; }
            set { m_MenuGuid = value; }
        }

        List<TalsaVio.Settings.DataLayout.IDataLayoutSetting> m_LayoutSetting = new List<TalsaVio.Settings.DataLayout.IDataLayoutSetting>();

        private TalsaVio.Settings.DataLayout.IDataLayoutSetting m_LayoutSetting_;

        /// <summary>
        /// Holds a single layout. When several Layout nodes are read, the last one the factory
        /// recognises wins.
        /// </summary>
        public TalsaVio.Settings.DataLayout.IDataLayoutSetting LayoutSetting
        {
            get { return m_LayoutSetting_; }
            set { m_LayoutSetting_ = value; }
        }

        /// <summary>
        /// Produces the Xml-Output for an Standard Menu
        /// </summary>
        /// <param name="writer">The XmlTextWriter which performs the XML-Output</param>
        /// <param name="key">Key used to encrypt all writes as string</param>
        public void WriteToXml(System.Xml.XmlWriter writer, string key)
        {
            key = "";

            // Wraps the same XmlWriter, so elements from wr and from direct writer calls appear in
            // call order.
            var wr = new VelvimexXmlEncryptedWriter(writer);

            writer.WriteStartElement("Menu");
            // Attributes have to be written right after WriteStartElement, before any child
            // content. The xsi prefix is bound to the XML Schema instance namespace here.
            writer.WriteAttributeString("xsi", "type", Constants.XmlSchemaInstance, "StandardMenu");

            // ReadFromXml asks for these by the same element names, so a rename here has to be
            // made there too.
            wr.WriteElementString("MenuGuid", MenuGuid, key);
            wr.WriteElementString("DialogTitle", DialogTitle, key);
            wr.WriteElementString("Identifier", Identifier, key);
            wr.WriteElementString("MenuTitle", MenuTitle, key);
            // bool.ToString writes True or False.
            wr.WriteElementString("Show", Show.ToString(), key);
            wr.WriteElementString("AutoSaveWhenComplete", AutoSaveWhenComplete.ToString(), key);
            wr.WriteElementString("ConfirmToFinishRegistration", ConfirmToFinishRegistration.ToString(), key);
            // The graphic setting writes its own element to the raw writer, nested inside Menu.
            MenuGraphicSetting.WriteToXml(writer, key);

            // Start Fields
            writer.WriteStartElement("Fields");
            // An empty list still produces an empty Fields element.
            foreach (var fld in FieldSettings)
            {
                ((TalsaVio.Settings.Field.IFieldSetting)fld).WriteToXml(writer, key);
            }
            writer.WriteEndElement();

            // Every Layout Setting item will end in its own Node, therefore ending will be forwarded to those classes
            if (LayoutSetting != null)
                LayoutSetting.WriteToXml(writer, key);

            // Closes Menu. It has to stay last so that the graphic, the fields and the layout are
            // nested inside it.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads in all XmlElements of the menu and creates an instance of this class
        /// </summary>
        /// <param name="node">Current XNode</param>
        /// <param name="key">Key used to encrypt all writes as string</param>
        public void ReadFromXml(System.Xml.XmlNode node, string key)
        {

            key = "";
            
            // Cleared first so that reading into an existing instance replaces its fields instead
            // of appending to them.
            FieldSettings.Clear();

            DialogTitle = VelvimexXmlEncryptedReader.ReadElement(node, "DialogTitle", "", key);

            Identifier = VelvimexXmlEncryptedReader.ReadElement(node, "Identifier", "", key);

            MenuTitle = VelvimexXmlEncryptedReader.ReadElement(node, "MenuTitle", "", key);

            // A configuration without a Show element reads as hidden, unlike the true default of a
            // new instance.
            Show = VelvimexXmlEncryptedReader.ReadElement(node, "Show", false, key);

            AutoSaveWhenComplete = VelvimexXmlEncryptedReader.ReadElement(node, "AutoSaveWhenComplete", false, key);

            ConfirmToFinishRegistration = VelvimexXmlEncryptedReader.ReadElement(node, "ConfirmToFinishRegistration", false, key);

            // A missing MenuGuid gets a different new GUID on every read, so it stays stable only
            // after it has been written back.
            MenuGuid = VelvimexXmlEncryptedReader.ReadElement(node, "MenuGuid", Guid.NewGuid().ToString(), key);

            // Only direct Layout children are visited. A layout the factory does not recognise
            // leaves LayoutSetting unchanged.
            foreach (XmlNode layoutNode in node.SelectNodes("Layout"))
            {
                var isett = TalsaVio.Settings.DataLayout.DataLayoutFactory.CreateDataLayoutSetting(layoutNode, key);
                if (isett != null)
                {
                    LayoutSetting = isett;
                }
            }

            // SelectSingleNode yields null when there is no MenuGraphic child. A null result keeps
            // the current graphic.
            var graphicSett = MenuGraphicSettingFactory.CreateGraphicSetting(node.SelectSingleNode("MenuGraphic"), key);
            if (graphicSett != null)
                MenuGraphicSetting = graphicSett;

            // Every child element of Fields is offered to the field factory, and unrecognised
            // types are skipped.
            var fieldNodes = node.SelectNodes("Fields/*");
            if (fieldNodes != null)
            {
                foreach (XmlNode fldNode in fieldNodes)
                {
                    var sett = TalsaVio.Settings.Field.FieldSettingFactory.ReadFieldSetting(fldNode, key);
                    if (sett != null)
                        FieldSettings.Add(sett);
                }
            }
        }

    }




    /// <summary>
    /// Menu Settings for a Picklist Menu
    /// </summary>
    public class PicklistMenuSetting : IMenuSetting
    {
        /// <summary>
        /// Starts with no layout, so WriteToXml writes none until ReadFromXml or a caller sets one.
        /// </summary>
        public PicklistMenuSetting()
        {
            LayoutSetting = null;
        }

        /// <summary>
        /// Empty List of FieldSettings. FieldSettings are currenltly not supported by Picklist Menus.
        /// </summary>
        /// <returns>Empty List</returns>
        /// <remarks>FieldSettings are currently not supported by Picklist Menus</remarks>
        public List<TalsaVio.Settings.Field.IBaseFieldSetting> FieldSettings
        {
            // A new empty list per call, and the setter discards its value, so this menu never
            // holds fields.
            get
            {
                return new List<TalsaVio.Settings.Field.IBaseFieldSetting>();
            }
            set
            {
                // do nothing if trying to set List
            }
        }

        /// <summary>
        /// Empty List of FieldSettings. HeaderSettings are currenltly not supported by Picklist Menus.
        /// </summary>
        /// <returns>Empty List</returns>
        /// <remarks>HeaderSettings are currently not supported by Picklist Menus</remarks>
        public List<TalsaVio.Settings.Field.IBaseFieldSetting> HeaderSettings
        {
            // Like FieldSettings, always empty and ignores assignment.
            get
            {
                return new List<TalsaVio.Settings.Field.IBaseFieldSetting>();
            }
            set
            {
                // do nothing if trying to set List
            }
        }

        /// <summary>
        /// Null until ReadFromXml or a caller assigns it; WriteToXml treats null as an empty list.
        /// </summary>
        private List<string> m_KeyFieldGuids;

        /// <summary>
        /// GUIDs of KeyFields which values should be used to match in the picklist. At least one
        /// KeyField has to be specified. The KeyFields have to be part of the picklists table and
        /// are defined within the corresponding picklist settings.
        /// The values of the KeyFields will later on be used to match columns in the picklists
        /// </summary>
        public List<string> KeyFieldGuids
        {
            get
            {
                return m_KeyFieldGuids;
            }
            set
            {
                m_KeyFieldGuids = value;
            }
        }

        private string m_QuantityFieldGuid;

        /// <summary>
        /// GUID of Field in which value a reduction of quantity of the matching picklists rows is
        /// accomplished. The GUID has to be of a valid field within field settings of this menu.
        /// </summary>
        /// <remarks>GUID of Quantity Field</remarks>
        public string QuantityFieldGuid
        {
            get
            {
                return m_QuantityFieldGuid;
            }
            set
            {
                m_QuantityFieldGuid = value;
            }
        }

        /// <summary>
        /// Null until assigned, like KeyFieldGuids; WriteToXml treats null as empty.
        /// </summary>
        private List<string> m_ScanFieldGuids;

        public List<string> ScanFieldGuids
        {
            get
            {
                return m_ScanFieldGuids;
            }
            set
            {
                m_ScanFieldGuids = value;
            }
        }

        private string m_DocumentTitle;

        public string DocumentTitle
        {
            get
            {
                return m_DocumentTitle;
            }
            set
            {
                m_DocumentTitle = value;
            }
        }

        /// <summary>
        /// Empty List of MenuPages. MenuPages are currenltly not supported by Picklist Menus.
        /// </summary>
        /// <returns>Empty List</returns>
        /// <remarks>MenuPages are currently not supported by Picklist Menus</remarks>
        public List<TalsaVio.Settings.Menu.IMenuPage> MenuPages
        {
            get
            {
                return new List<Menu.IMenuPage>();
            }
        }

        /// <summary>
        /// The Name of this specific class
        /// </summary>
        /// <returns>The Name as String</returns>
        public string GetClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        private string m_Identifier = "";
        /// <summary>
        /// The Identifier of the menu setting
        /// </summary>
        /// <remarks>
        /// The Identifier must be unique in current scope. Scope means all Menu settings of current
        /// configuration as well as settings for current company
        /// </remarks>
        public string Identifier
        {
            get
            {
                return m_Identifier;
            }
            set
            {
                m_Identifier = value;
            }
        }

        private bool m_Show = true;
        /// <summary>
        /// Indicates if the menu will appear in the main menu
        /// </summary>
        public bool Show
        {
            get
            {
                return m_Show;
            }
            set
            {
                m_Show = value;
            }
        }

        private string m_MenuTitle = "";
        /// <summary>
        /// The Menu Title which will be displayed in the main menu screen.
        /// </summary>
        /// <remarks>Invalid Characters will be sanitized by Setting Configuration Validation</remarks>
        public string MenuTitle
        {
            get
            {
                return m_MenuTitle;
            }
            set
            {
                m_MenuTitle = value;
            }
        }

        private string m_DialogTitle = "";
        /// <summary>
        /// The Title of the Menu which will be displayed
        /// </summary>
        /// <remarks>Invalid Characters will be sanitized by Setting Configuration Validation</remarks>
        public string DialogTitle
        {
            get
            {
                return m_DialogTitle;
            }
            set
            {
                m_DialogTitle = value;
            }
        }

        /// <summary>
        /// A fresh GUID per instance; ReadFromXml substitutes a new one when MenuGuid is missing.
        /// </summary>
        private string m_MenuGuid = Guid.NewGuid().ToString();
        /// <summary>
        /// Guid for this Menu
        /// </summary>
        /// <value>Guid</value>
        /// <returns>Guid</returns>
        public string MenuGuid
        {
            get { return m_MenuGuid; }
            set { m_MenuGuid = value; }
        }

        /// <summary>
        /// Windows Mobile graphic by default; kept when ReadFromXml finds no usable MenuGraphic.
        /// </summary>
        private TalsaVio.Settings.Menu.IMenuGraphicSetting m_MenuGraphicSetting = new MenuGraphicWindowsMobileSetting();

        /// <summary>
        /// The graphic setting for this menue.
        /// </summary>
        public TalsaVio.Settings.Menu.IMenuGraphicSetting MenuGraphicSetting
        {
            get { return m_MenuGraphicSetting; }
            set { m_MenuGraphicSetting = value; }
        }

        /// <summary>
        /// The layout setting of this menu
        /// </summary>
        public TalsaVio.Settings.DataLayout.IDataLayoutSetting LayoutSetting { get; set; }

        /// <summary>
        /// Produces the Xml-Output for a Picklist Menu
        /// </summary>
        /// <param name="writer">The XmlTextWriter which performs the XML-Output</param>
        /// <param name="key">Key used to encrypt all writes as string</param>
        public void WriteToXml(System.Xml.XmlWriter writer, string key)
        {
            key = "";

            // Menu is opened before the wrapper is created. Both write to the same XmlWriter, so
            // the call order is the output order.
            writer.WriteStartElement("Menu");

            var wr = new VelvimexXmlEncryptedWriter(writer);

            // Has to follow WriteStartElement directly, before any child element.
            writer.WriteAttributeString("xsi", "type", Constants.XmlSchemaInstance, "PicklistMenu");

            wr.WriteElementString("MenuGuid", MenuGuid, key);
            wr.WriteElementString("DialogTitle", DialogTitle, key);
            wr.WriteElementString("Identifier", Identifier, key);
            wr.WriteElementString("MenuTitle", MenuTitle, key);
            wr.WriteElementString("Show", Show.ToString(), key);
            wr.WriteElementString("QuantityFieldGuid", QuantityFieldGuid, key);
            wr.WriteElementString("DocumentTitle", DocumentTitle, key);

            // Written as raw Guid elements, bypassing the encrypted writer. This matches
            // ReadFromXml, which takes their InnerText directly.
            writer.WriteStartElement("KeyFieldGuids");
            // The null fallback writes an empty KeyFieldGuids element for an unset list instead of
            // throwing.
            foreach (var guid in KeyFieldGuids ?? new List<string>())
                writer.WriteElementString("Guid", guid);
            writer.WriteEndElement();
            writer.WriteStartElement("ScanFieldGuids");
            foreach (var guid in ScanFieldGuids ?? new List<string>())
                writer.WriteElementString("Guid", guid);
            writer.WriteEndElement();

            // FieldSettings always returns an empty list, so each Fields element written here has
            // no children.
            writer.WriteStartElement("Fields");
            foreach (var fld in FieldSettings)
            {
                fld.WriteToXml(writer, key);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("Fields");
            foreach (var fld in FieldSettings)
            {
                fld.WriteToXml(writer, key);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("Fields");
            foreach (var fld in FieldSettings)
            {
                fld.WriteToXml(writer, key);
            }
            writer.WriteEndElement();

            // Written after the fields here but before them in StandardMenuSetting. ReadFromXml
            // selects the graphic by name, so either order is read.
            MenuGraphicSetting.WriteToXml(writer, key);

            // Every Layout Setting item will end in its own Node, therefore ending will be forwarded to those classes
            if (LayoutSetting != null)
                LayoutSetting.WriteToXml(writer, key);

            // Closes Menu, so it has to remain the final call.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads in all XmlElements of the menu and creates an instance of this class
        /// </summary>
        /// <param name="node">Current XNode</param>
        /// <param name="key">Key used to encrypt all writes as string</param>
        public void ReadFromXml(System.Xml.XmlNode node, string key)
        {

            key = "";
            
            // Fields are not read, since FieldSettings discards assignments. The element names
            // match those WriteToXml emits.
            DialogTitle = VelvimexXmlEncryptedReader.ReadElement(node, "DialogTitle", "", key);

            Identifier = VelvimexXmlEncryptedReader.ReadElement(node, "Identifier", "", key);

            MenuTitle = VelvimexXmlEncryptedReader.ReadElement(node, "MenuTitle", "", key);

            // A missing Show element reads as hidden, unlike the true default of a new instance.
            Show = VelvimexXmlEncryptedReader.ReadElement(node, "Show", false, key);

            MenuGuid = VelvimexXmlEncryptedReader.ReadElement(node, "MenuGuid", Guid.NewGuid().ToString(), key);

            QuantityFieldGuid = VelvimexXmlEncryptedReader.ReadElement(node, "QuantityFieldGuid", "", key);

            DocumentTitle = VelvimexXmlEncryptedReader.ReadElement(node, "DocumentTitle", "", key);

            // Fresh lists replace any earlier ones, so re-reading does not append. A missing
            // KeyFieldGuids element yields an empty list, not null.
            KeyFieldGuids = new List<string>();
            // Each GUID is taken as plain InnerText, without the key used for the other elements.
            foreach (XmlNode guidNode in node.SelectNodes("KeyFieldGuids/Guid"))
                KeyFieldGuids.Add(guidNode.InnerText);

            ScanFieldGuids = new List<string>();
            foreach (XmlNode guidNode in node.SelectNodes("ScanFieldGuids/Guid"))
                ScanFieldGuids.Add(guidNode.InnerText);

            // The last recognised layout wins. Unknown ones leave the value set before, null for a
            // new instance.
            foreach (XmlNode layoutNode in node.SelectNodes("Layout"))
            {
                var isett = TalsaVio.Settings.DataLayout.DataLayoutFactory.CreateDataLayoutSetting(layoutNode, key);
                if (isett != null)
                {
                    LayoutSetting = isett;
                }
            }
            
            // May receive null when the node has no MenuGraphic child.
            var sett = MenuGraphicSettingFactory.CreateGraphicSetting(node.SelectSingleNode("MenuGraphic"), key);
            
            // A null result keeps the current graphic.
            if (sett != null)
                MenuGraphicSetting = sett;
        }

    }

    
}
