/*
 * Wraps an XmlWriter to write elements and attributes, optionally as Base64 of the UTF-8 bytes so
 * the Base64 readers can restore them.
 */
using System;
using System.Text;
using System.Xml;

namespace TalsaVio.XML
{
	public class VelvimexXmlWriter
	{
		private readonly XmlWriter _xmlWriter;

		public VelvimexXmlWriter(XmlWriter xmlWriter)
		{
			_xmlWriter = xmlWriter;
		}

		/// <summary>
		/// The element parameter becomes the attribute name; call this only while a start tag is
		/// open.
		/// </summary>
		public void WriteAttributeStringBase64(string element, string value)
		{
			_xmlWriter.WriteAttributeString(element, Base64Encode(value));
		}

		public void WriteElementBase64(string element, string value)
		{
			_xmlWriter.WriteElementString(element, Base64Encode(value));
		}

		public void WriteElement(string element, string value)
		{
			_xmlWriter.WriteElementString(element, value);
		}

		public void WriteElement(string element, bool value)
		{

			// Convert.ToString writes "True" or "False", which the reader's Convert.ToBoolean
			// parses back.
			_xmlWriter.WriteElementString(element, Convert.ToString(value));
		}

		public void WriteElement(string element, int value)
		{
			_xmlWriter.WriteElementString(element, Convert.ToString(value));
		}


		private string Base64Encode(string data)
		{
			var utf8Bytes = Encoding.UTF8.GetBytes(data);
			return Convert.ToBase64String(utf8Bytes);
		}
	}
}
