/*
 * Reads attribute and element values from XML nodes as strings, bools, ints or Base64-decoded
 * UTF-8 text. Every reader catches any exception, such as a missing node or attribute, bad Base64
 * or bad number format, and returns a fallback instead. The typed element readers build on the
 * string ReadElement, and the Base64 readers reverse what VelvimexXmlWriter encodes.
 */
using System;
using System.Xml;
using System.Text;
using Compression;

namespace TalsaVio.XML
{
	public static class VelvimexXmlReader
	{
		public static string ReadAttribute(XmlNode node, string attribute)
		{
			// A missing attribute makes .Value throw NullReferenceException, which is caught, so
			// this overload then returns an empty string.
			string returnValue = "";
			try
			{
				if (node.Attributes != null)
				{
					returnValue = node.Attributes[attribute].Value;
				}
			}
			catch (Exception)
			{

			}
			return returnValue;
		}

		public static string ReadAttribute(XmlNode node, string attribute, string defaultValue)
		{
			var returnValue = defaultValue;
			try
			{
				if (node.Attributes != null)
				{
					returnValue = node.Attributes[attribute].Value;
				}
			}
			catch (Exception)
			{

			}
			return returnValue;
		}

		public static string ReadAttributeBase64(XmlNode node, string attribute, string defaultValue)
		{
			var returnValue = defaultValue;
			try
			{
				if (node.Attributes != null)
				{
					returnValue = Base64Decode(node.Attributes[attribute].Value);
				}
			}
			catch (Exception)
			{

			}
			return returnValue;
		}

		public static bool ReadAttribute(XmlNode node, string attribute, bool defaultValue)
		{
			var returnValue = defaultValue;
			try
			{
				if (node.Attributes != null)
				{
					// Convert.ToBoolean accepts only "true" or "false", ignoring case and
					// surrounding whitespace; text such as "1" throws and defaultValue is kept.
					returnValue = Convert.ToBoolean(node.Attributes[attribute].Value);
				}
			}
			catch (Exception)
			{

			}
			return returnValue;
		}

		public static string ReadElement(XmlNode node, string element, string defaultValue)
		{
			string returnValue = "";
			try
			{
				// SelectSingleNode returns null when nothing matches, so InnerText throws and the
				// default is used; an empty element returns "" instead.
				returnValue = node.SelectSingleNode(element).InnerText;
			}
			catch (Exception)
			{
				returnValue = defaultValue;
			}
			return returnValue;
		}

		public static string ReadElementBase64(XmlNode node, string element, string defaultValue)
		{
			string returnValue = "";
			try
			{
				returnValue = Base64Decode(node.SelectSingleNode(element).InnerText);
			}
			catch (Exception)
			{
				returnValue = defaultValue;
			}
			return returnValue;
		}

		public static bool ReadElement(XmlNode node, string element, bool defaultValue)
		{
			try
			{
				// The fallback text for a missing element comes from the string table, picked by
				// defaultValue; text that does not parse throws and defaultValue is returned.
				return Convert.ToBoolean(defaultValue
					? ReadElement(node, element, StringTable.Lookup(29333))
					: ReadElement(node, element, StringTable.Lookup(29338)));
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		public static int ReadElement(XmlNode node, string element, int defaultValue)
		{
			try
			{
				// With default 5 and no element, "5" comes back and parses to 5; "abc" or a number
				// beyond Int32 range throws, giving 5.
				return Convert.ToInt32(ReadElement(node, element, Convert.ToString(defaultValue)));
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		private static string Base64Decode(string data)
		{
			var utf8Bytes = Convert.FromBase64String(data);
			return Encoding.UTF8.GetString(utf8Bytes);
		}
	}
}
