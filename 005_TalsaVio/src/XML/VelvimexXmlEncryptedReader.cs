using System;
using System.Xml;
using Compression;
using TalsaVio.Security.Cryptography;

namespace TalsaVio.XML
{
	/// <summary>
	/// Static class containing functions to read in elements/attributes in an Xml Node.  
	/// The functions have a default value, and if there is a problem reading the value, (element/attribute includes bad data or does not exist)
	/// then the default value is returned.
	/// </summary>
	public static class VelvimexXmlEncryptedReader
	{
		public const string XML_TAG_DEVICE_OS = "deviceos";
		public const string XML_TAG_XHDPI = "MenuXhdpi";
		public const string XML_TAG_HDPI = "MenuHdpi";
		public const string XML_TAG_MDPI = "MenuMdpi";
		public const string XML_TAG_LDPI = "MenuLdpi";
		public const string XML_TAG_MENE_VGA_FOCUSED_ICON = "MenuVgaFocusedIcon";
		public const string XML_TAG_MENE_VGA_ICON = "MenuVgaIcon";
		public const string XML_TAG_MENE_QVGA_FOCUSED_ICON = "MenuQvgaFocusedIcon";
		public const string XML_TAG_MENE_QVGA_ICON = "MenuQvgaIcon";
		public const string XML_TAG_PAGE_ID = "PageId";
		public const string XML_TAG_AUTO_NEXT_PAGE_ON_OK_VALIDATION = "AutoNextOnOkValidation";

		// device OS values, lower case as the readers compare them
		public const string XML_VALUE_ANDROID = "android";
		public const string XML_VALUE_WINDOWS_MOBILE = "windowsmobile";
		public const string XML_VALUE_DEVICE_OS_INDEPENDENT = "independent";
		public const string XML_VALUE_MULTIPAGE_COMPLETE = "MultiPageComplete";

		/// <summary>
		/// Reads the attribute, decrypts and returns the value
		/// </summary>
		public static string ReadAttribute(XmlNode node, string attribute, string encryptionkey)
		{
			// A missing attribute makes the indexer return null, so reading Value throws. That, a
			// failed decryption, or a node without an attribute collection all leave the result as
			// an empty string.
			var aesHelper = new AESHelper();
			var returnValue = "";
			try
			{
				// Only an empty key skips decryption; a null key takes the decrypting branch.
				if (encryptionkey == "")
				{
					if (node.Attributes != null)
					{
						returnValue = node.Attributes[attribute].Value;
					}
				}
				else
				{
					if (node.Attributes != null)
					{
						returnValue = aesHelper.DecryptString(node.Attributes[attribute].Value, encryptionkey);
					}
				}
			}
			catch (Exception)
			{

			}
			return returnValue;
		}


		/// <summary>
		/// Reads the attribute, decrypts and returns the value defaulting to defaultValue when there is an exception
		/// </summary>
		public static string ReadAttribute(XmlNode node, string attribute, string defaultValue, string encryptionkey)
		{
			var aesHelper = new AESHelper();
			// Same rules as the overload above, but every failure yields defaultValue instead of
			// an empty string.
			var returnValue = defaultValue;
			try
			{
				if (encryptionkey == "")
				{
					if (node.Attributes != null)
					{
						returnValue = node.Attributes[attribute].Value;
					}
				}
				else
				{
					if (node.Attributes != null)
					{
						returnValue = aesHelper.DecryptString(node.Attributes[attribute].Value, encryptionkey);
					}
				}
			}
			catch (Exception)
			{

			}
			return returnValue;
		}

		/// <summary>
		/// Reads the attribute, decrypts and returns a bool value defaulting to defaultValue
		/// </summary>
		public static bool ReadAttribute(XmlNode node, string attribute, bool defaultValue, string encryptionkey)
		{
			// The default goes in as text so a missing attribute parses back to it. bool.TryParse
			// accepts "true" or "false" in any case, and anything else returns defaultValue.
			return bool.TryParse(ReadAttribute(node, attribute, Convert.ToString(defaultValue), encryptionkey), out var value) ? value : defaultValue;
		}

		/// <summary>
		/// returns the element value, decrypted, defaulting to defaultValue
		/// </summary>
		public static string ReadElement(XmlNode node, string element, string defaultValue, string encryptionkey)
		{
			var aesHelper = new AESHelper();
			var returnValue = "";
			try
			{
				if (encryptionkey == "")
				{
					// SelectSingleNode treats element as an XPath expression relative to node. No
					// match returns null, so InnerText throws and the catch supplies defaultValue;
					// a malformed expression or failed decryption also lands there.
					returnValue = node.SelectSingleNode(element).InnerText;
				}
				else
				{
					returnValue = aesHelper.DecryptString(node.SelectSingleNode(element).InnerText, encryptionkey);
				}
			}
			catch (Exception)
			{
				returnValue = defaultValue;
			}
			return returnValue;
		}

		/// <summary>
		/// Reads an element's bool value, decrypted, or defaults
		/// </summary>
		public static bool ReadElement(XmlNode node, string element, bool defaultValue, string encryptionkey)
		{
			try
			{
				// defaultValue only selects which fallback text is parsed when the element is
				// missing. Text Convert.ToBoolean cannot parse throws and returns defaultValue.
				return Convert.ToBoolean(defaultValue
					? ReadElement(node, element, StringTable.Lookup(29333), encryptionkey)
					: ReadElement(node, element, StringTable.Lookup(29338), encryptionkey));
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Reads an element's int value, decrypted, or defaults to defaultValue
		/// </summary>
		public static int ReadElement(XmlNode node, string element, int defaultValue, string encryptionkey)
		{
			try
			{
				// Convert.ToInt32 throws on non-numeric or out-of-range text, and the catch
				// returns defaultValue. For example, "42" gives 42, while "2147483648" gives
				// defaultValue.
				return Convert.ToInt32(ReadElement(node, element, Convert.ToString(defaultValue), encryptionkey));
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}
	}
}
