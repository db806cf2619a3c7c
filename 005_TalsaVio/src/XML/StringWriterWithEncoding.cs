/*
 * Provides a StringWriter whose reported Encoding can be chosen by the caller, while the text
 * itself is still kept in a string or StringBuilder. Each constructor mirrors a base StringWriter
 * constructor, and some also take an encoding that only the Encoding property reads.
 */
using System.Text;
using System;
using System.IO;


namespace TalsaVio.XML
{
	public class StringWriterWithEncoding : StringWriter
	{
		private readonly Encoding _encoding;

		public StringWriterWithEncoding()
		{
		}

		public StringWriterWithEncoding(IFormatProvider formatProvider)
			: base(formatProvider)
		{
		}

		public StringWriterWithEncoding(StringBuilder sb)
			: base(sb)
		{
		}

		public StringWriterWithEncoding(StringBuilder sb, IFormatProvider formatProvider)
			: base(sb, formatProvider)
		{
		}

		public StringWriterWithEncoding(Encoding encoding)
		{
			_encoding = encoding;
		}

		public StringWriterWithEncoding(IFormatProvider formatProvider, Encoding encoding)
			: base(formatProvider)
		{
			_encoding = encoding;
		}

		public StringWriterWithEncoding(StringBuilder sb, Encoding encoding)
			: base(sb)
		{
			_encoding = encoding;
		}

		public StringWriterWithEncoding(StringBuilder sb, IFormatProvider formatProvider, Encoding encoding)
			: base(sb, formatProvider)
		{
			_encoding = encoding;
		}

		public override Encoding Encoding
		{
			get
			{
				// Constructors without an encoding leave the field null, and so does passing null,
				// so both report the base StringWriter's encoding.
				return _encoding ?? base.Encoding;
			}
		}

	}
}
