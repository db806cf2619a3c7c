namespace Compression
{
	/// <summary>
	/// A Huffman symbol: X holds its code, Y its code length in bits.
	/// </summary>
	internal struct ScreenPoint
	{
		internal int X;

		internal int Y;
	}
}
