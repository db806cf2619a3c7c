namespace Compression
{
	/// <summary>
	/// A Huffman symbol: its code and its code length in bits.
	/// </summary>
	internal struct HuffmanSymbol
	{
		internal int Code;

		/// <summary>
		/// Kept apart from Code because leading zero bits of a Huffman code are significant.
		/// </summary>
		internal int CodeLength;
	}
}
