/*
 * Holds the settings for a text data layout, a text-qualification flag and an ordered list of
 * column settings, and moves them to and from XML. WriteToXml emits the flag and then a columns
 * element in which each column writes itself. ReadFromXml reads that same nesting back, building
 * each column through LayoutColumnFactory.
 */
using System.Collections.Generic;
using TalsaVio.XML;
using System.Xml;
using System;

namespace TalsaVio.Settings.DataLayout
{
	public class TextDataLayoutSetting : IDataLayoutSetting
	{
		public TextDataLayoutSetting()
		{
			Type = "Text";
			AppendTextQualificationToText = false;
			DataLayoutColumns = new List<ILayoutColumnSetting>();
		}

		public bool AppendTextQualificationToText { get; set; }

	    public string Type { get; set; }

		public string GetClassName 
		{
			get 
			{
			    return GetType().Name;
			}
		}

		public List<ILayoutColumnSetting> DataLayoutColumns { get; set; }

		public void WriteToXml(XmlWriter writer, string key = "")
		{
		    var manager = new VelvimexXmlEncryptedWriter(writer);

		    key = "";

			writer.WriteStartElement(StrStandardXmlElements.ACQUISITION);
				// The class-name attribute is a fixed literal rather than GetClassName, so it does
				// not follow this type's name.
				writer.WriteAttributeString(StrStandardXmlElements.CLASSNAME_ATTRIBUTE, "MotoscanDataLayoutSetting");
				writer.WriteAttributeString("type", "Text");
				manager.WriteElementString("appendTextQualificationToText", Convert.ToString(AppendTextQualificationToText), key);
				writer.WriteStartElement("columns");
					foreach (var col in DataLayoutColumns)
					{
						col.WriteToXml(writer, key);
					}
				writer.WriteEndElement();
			writer.WriteEndElement(); //layout
		}

		public void ReadFromXml(XmlNode node, string key = "")
		{
			key = "";

			Type = VelvimexXmlEncryptedReader.ReadAttribute(node, "type", "Text", key);

				AppendTextQualificationToText = VelvimexXmlEncryptedReader.ReadElement(node, "appendTextQualificationToText", false, key);

			// Only column elements nested directly under a columns child are read, matching the
			// nesting WriteToXml produces.
			var columns = node.SelectNodes("columns/column");

			// Columns are appended to the existing list, so reading twice into one instance
			// duplicates them, and null factory results are skipped.
			foreach (XmlNode col in columns)
			{
				var colSettings = LayoutColumnFactory.CreateColumnSetting(col, key);
				if (colSettings != null)
					DataLayoutColumns.Add(colSettings);
			}
		}
	}
}
