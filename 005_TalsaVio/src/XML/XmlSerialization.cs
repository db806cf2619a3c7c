/*
 * Static helpers that turn an object of type T into XML and back with XmlSerializer, reading from
 * or writing to a file or an in-memory string. Each call builds a new serializer for T. The file
 * and string-reader methods close their reader or writer in a finally block, so the handle is
 * released even when serialization throws.
 */
using System.Xml.Serialization;
using System.IO;

namespace TalsaVio.XML
{
	public static class XmlSerialization
	{
		public static void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append) where T : new()
		{
			TextWriter writer = null;
			try
			{
				var serializer = new XmlSerializer(typeof(T));
				// With append true, the new document is added after whatever the file already
				// holds instead of replacing it.
				writer = new StreamWriter(filePath, append);
				serializer.Serialize(writer, objectToWrite);
			}
			finally
			{
				if (writer != null) writer.Close();
			}
		}

		public static void WriteToXmlFile<T>(string filePath, T objectToWrite) where T : new()
		{
			TextWriter writer = null;
			try
			{
				var serializer = new XmlSerializer(typeof(T));
				// False creates the file or truncates an existing one before writing.
				writer = new StreamWriter(filePath, false);
				serializer.Serialize(writer, objectToWrite);
			}
			finally
			{
				if (writer != null) writer.Close();
			}
		}

		public static string WriteToXmlString<T>(T objectToWrite) where T : new()
		{
			// A plain StringWriter reports UTF-16, so the XML declaration in the returned string
			// names utf-16.
			var stringWriter = new StringWriter();
			var serializer = new XmlSerializer(typeof(T));
			serializer.Serialize(stringWriter, objectToWrite);
			return stringWriter.ToString();
		}

		public static T ReadFromXmlString<T>(string text) where T : new()
		{
			StringReader reader = null;
			try
			{
				var serializer = new XmlSerializer(typeof(T));
				reader = new StringReader(text);
				// Deserialize throws InvalidOperationException on malformed XML or an unexpected
				// root element, and the finally block still closes the reader.
				return (T)serializer.Deserialize(reader);
			}
			finally
			{
				if (reader != null) reader.Close();
			}
		}

		public static T ReadFromXmlFile<T>(string filePath) where T : new()
		{
			TextReader reader = null;
			try
			{
				var serializer = new XmlSerializer(typeof(T));
				// StreamReader takes the encoding from a byte order mark if there is one and
				// otherwise reads UTF-8.
				reader = new StreamReader(filePath);
				return (T)serializer.Deserialize(reader);
			}
			finally
			{
				if (reader != null) reader.Close();
			}
		}

	}
}
