using System;
using System.Text;
using System.Xml;
using TalsaVio.Security.Cryptography;

namespace TalsaVio.XML
{
	/// <summary>
	/// A class to aide writing xml, wrapping the builtin XmlWriter class and optionally encrypting element values.
	/// </summary>
	public class VelvimexXmlEncryptedWriter
	{
		private readonly XmlWriter _xmlWriter;

		public VelvimexXmlEncryptedWriter(XmlWriter xmlWriter)
		{
			_xmlWriter = xmlWriter;
		}

		public void WriteAttributeStringBase64(string element, string value)
		{
			_xmlWriter.WriteAttributeString(element, Base64Encode(value));
		}

		public void WriteElementString(string element, string value, string encryptionKey)
		{
			var aesHelper = new AESHelper();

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


		private static string Base64Encode(string data)
		{
			var utf8Bytes = Encoding.UTF8.GetBytes(data);
			return Convert.ToBase64String(utf8Bytes);
		}
	}
}
