/*
 * Builds a field's datasource setting from its XML node: the lower-cased value_type attribute is
 * compared with one StringTable entry. A match returns a FieldDbDatasourceSetting loaded from the
 * node; anything else returns null.
 */
using System.Xml;
using TalsaVio;
using TalsaVio.XML;
using TalsaVio.Settings.FieldDatasources;
using Compression;

namespace TalsaVio.Settings.FieldDataSources
{
	internal class DatasourceFactory
	{
		public static IFieldDatasourceSetting CreateDatasourceSetting (XmlNode node, string key)
		{
			string datasourceType = TalsaVio.XML.VelvimexXmlReader.ReadAttribute(node, "value_type", "").ToLower ();

			if (datasourceType == StringTable.Lookup (31400))
			{
				FieldDbDatasourceSetting dbDatasourceSetting = new FieldDbDatasourceSetting ();
				dbDatasourceSetting.ReadFromXml (node, key);
				return dbDatasourceSetting;
			}

			return null;
		}
	}
}
