/*
 * Builds a menu setting from an XML node. It lower-cases the node's type attribute and picks the
 * standard or picklist class, which then reads its own fields. Any other type gives null.
 */
using System.Xml;
using Compression;

namespace TalsaVio.Settings.Menu
{
	internal class MenuSettingFactory
	{
		public static IMenuSetting CreateMenuSetting(XmlNode node, string settingKey)
		{
			// A missing attribute gives the empty default, so ToLower never sees null, and the
			// empty type matches neither branch.
			var settingType = TalsaVio.XML.VelvimexXmlReader.ReadAttribute(node, StringTable.Lookup(29312), "").ToLower();
			if (settingType == StringTable.Lookup(29317))
			{
				var menuSettingOfTypeStandard = new StandardMenuSetting();
				menuSettingOfTypeStandard.ReadFromXml(node, settingKey);
				return menuSettingOfTypeStandard;
			}
			if (settingType == StringTable.Lookup(29426))
			{
				var menuSettingOfTypePicklist = new PicklistMenuSetting();
				menuSettingOfTypePicklist.ReadFromXml(node, settingKey);
				return menuSettingOfTypePicklist;
			}
			return null;
		}
	}
}
