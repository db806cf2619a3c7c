/*
 * Defines only string constants for the data layout settings' XML names. Being const, each value
 * is compiled into the code that uses it, so a change takes effect there only after that code is
 * rebuilt.
 */
namespace TalsaVio.Settings.DataLayout
{
    /// <summary>
    /// Element and attribute names of the data layout settings in the configuration XML.
    /// </summary>
    public static class StrStandardXmlElements
    {
        /// <summary>
        /// XML names are case-sensitive, so this matches only a capitalised "Layout", unlike the
        /// lowercase names below.
        /// </summary>
        public const string ACQUISITION = "Layout";
        public const string COLUMN = "column";
        public const string CLASSNAME_ATTRIBUTE = "classname";
        public const string DATALAYOUT_TYPE_JSON_VALUE = "JsonDataLayoutSetting";

        public const string COL_FIELD_GUID_ELEMENT = "fieldguid";
        public const string COL_MENUID_ELEMENT = "menuidentifier";
        public const string COL_STATIC_TEXT_ELEMENT = "text";
        public const string COL_DELIMITER_ELEMENT = "delimiter";
        public const string COL_DATE_TIME_FORMAT_ELEMENT = "dateformat";
        public const string COL_DATE_TIME_KEEP_UTC_ELEMENT = "universaltime";
    }
}
