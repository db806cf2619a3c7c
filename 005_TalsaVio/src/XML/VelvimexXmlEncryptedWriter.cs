/*
 * Wraps an XmlWriter supplied by the caller and writes elements whose text is either plain or
 * encrypted with AESHelper.EncryptString under a string key. An empty key means plain text, and
 * the overloads without a key pass an empty one. The bool and int overloads turn the value into
 * text with Convert.ToString first, so true becomes "True" before any encryption. Dispose only
 * flushes, so the caller still owns and closes the underlying writer.
 */
using System;
using System.Text;
using System.Xml;
using TalsaVio.Security.Cryptography;

namespace TalsaVio.XML
{
	/// <summary>
	/// A class to aide writing xml, wrapping the builtin XmlWriter class and optionally encrypting element values.
	/// </summary>
	public class VelvimexXmlEncryptedWriter : IDisposable
	{
		public const string XML_TAG_GRAPHICS = "MenuGraphic";
		public const string XML_TAG_STANDARD_MENE_PAGE = "StandardMenuPage";
		public const string StringValue = "string";
		public const string ElementDescription = "description";
		public const string ElementQuery = "query";
		public const string ElementExceptionMessage = "exception_message";
		public const string ElementExceptionMessageBeep = "exception_message_beep";

		/// <summary>
		/// Not created here; every write goes straight to this writer at its current position.
		/// </summary>
		private readonly XmlWriter _xmlWriter;

		public VelvimexXmlEncryptedWriter(XmlWriter xmlWriter)
		{
			_xmlWriter = xmlWriter;
		}

		/// <summary>
		/// Writes an attribute on the element that is currently open, so it must follow
		/// WriteStartElement and come before any content.
		/// </summary>
		public void WriteAttributeStringBase64(string element, string value)
		{
			_xmlWriter.WriteAttributeString(element, Base64Encode(value));
		}

		public void WriteElementString(string element, string value, string encryptionKey)
		{
			var aesHelper = new AESHelper();

			// Only the exact empty string selects plain output; a null key is not equal to "" and
			// takes the encryption branch.
			if (encryptionKey == "")
			{
				_xmlWriter.WriteElementString(element, value);
			}
			else
			{
				_xmlWriter.WriteElementString(element, aesHelper.EncryptString(value, encryptionKey));
			}
		}

		public void WriteElement(string element, string value, string encryptionKey)
		{
			WriteElementString(element, value, encryptionKey);
		}


		public void WriteElement(string element, bool value, string encryptionKey)
		{
			var aesHelper = new AESHelper();

			if (encryptionKey == "")
			{
				_xmlWriter.WriteElementString(element, Convert.ToString(value));
			}
			else
			{
				_xmlWriter.WriteElementString(element, aesHelper.EncryptString(Convert.ToString(value), encryptionKey));
			}
		}

		public void WriteElement(string element, int value, string encryptionKey)
		{
			var aesHelper = new AESHelper();

			if (encryptionKey == "")
			{
				_xmlWriter.WriteElementString(element, Convert.ToString(value));
			}
			else
			{
				_xmlWriter.WriteElementString(element, aesHelper.EncryptString(Convert.ToString(value), encryptionKey));
			}
		}


		public void WriteElement(string element, string value)
		{
			// The empty key routes this overload to the unencrypted branch.
			WriteElementString(element, value, "");
		}

		public void WriteElement(string element, bool value)
		{
			WriteElement(element, value, "");
		}

		public void WriteElement(string element, int value)
		{
			WriteElement(element, value, "");
		}

		/// <summary>
		/// Flushes buffered output without closing or disposing the wrapped writer.
		/// </summary>
		public void Dispose()
		{
			_xmlWriter.Flush();
		}

		/// <summary>
		/// Encodes the text as UTF-8 and then as Base64, so "A" becomes byte 0x41 and then "QQ==".
		/// </summary>
		private static string Base64Encode(string data)
		{
			var utf8Bytes = Encoding.UTF8.GetBytes(data);
			return Convert.ToBase64String(utf8Bytes);
		}
	}
}
