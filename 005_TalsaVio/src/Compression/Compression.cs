/*
 * Decompresses a stream of Huffman-coded and back-reference-coded data, block by block, into
 * caller buffers. Inflate pulls 4096-byte chunks from an Inflater. Its Read parses a block header
 * whenever blockType is -1, then lets ReadBlockData fill the buffer either from raw stored bytes
 * or from symbols decoded through TreeNode trees. BitReader serves bits least-significant first
 * and keeps a running bit position. OutputWindow keeps recent output so that back-references can
 * copy earlier bytes. A match that does not fit in the caller's buffer is held in copyLength and
 * copyDistance and finished at the start of the next Read.
 */
using System;
using System.IO;

namespace Compression
{
	/// <summary>
	/// Growable int list that starts with 16 slots and doubles the array when it is full, so the
	/// 17th Add copies everything into a 32-slot array.
	/// </summary>
	internal class IntList
	{
		private int[] items;
		private int count;

		public int Count
		{
			get
			{
				return count;
			}
		}

		public int this[int index]
		{
			get
			{
				return items[index];
			}
		}

		public IntList()
		{
			items = new int[16];
		}

		/// <summary>
		/// Returns the index where the value was stored, which is the count before the add.
		/// </summary>
		public int Add(int value)
		{
			if (count == items.Length)
			{
				int[] grown = new int[count * 2];
				Array.Copy(items, 0, grown, 0, count);
				items = grown;
			}
			items[count] = value;
			return count++;
		}

		/// <summary>
		/// Copies only the first count entries, so spare capacity is not returned.
		/// </summary>
		public int[] ToArray()
		{
			int[] result = new int[count];
			Array.Copy(items, 0, result, 0, count);
			return result;
		}
	}

	/// <summary>
	/// Node of a decoding tree: a leaf carries its symbol in Value, and DecodeSymbol follows Left
	/// on a 0 bit and Right on a 1 bit.
	/// </summary>
	internal sealed class TreeNode
	{
		internal bool IsLeaf;

		internal ushort Value;

		internal TreeNode Left;

		internal TreeNode Right;
	}

	/// <summary>
	/// Trees for one block: LiteralTree yields literals, the end symbol 256 and length symbols,
	/// while DistanceTree yields distance symbols.
	/// </summary>
	internal sealed class HuffmanTrees
	{
		internal TreeNode LiteralTree;

		internal TreeNode DistanceTree;
	}

	internal sealed class DeflateDecoder
	{
		/// <summary>
		/// Copies all decoded data into output, stopping when Read returns 0 after the last block.
		/// </summary>
		public static void Inflate(Stream input, Stream output)
		{
			byte[] buffer = new byte[4096];
			Inflater inflater = new Inflater(input);
			int read;
			while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, read);
			}
		}

		public sealed class Inflater
		{
			private BitReader reader;

			/// <summary>
			/// Recent output that back-references copy from; a match distance larger than its size
			/// is rejected.
			/// </summary>
			private OutputWindow window = new OutputWindow(32769);

			/// <summary>
			/// A value of -1 means the next Read must parse a block header first; Read sets it back
			/// to -1 whenever a block yields no more bytes.
			/// </summary>
			private int blockType = -1;

			/// <summary>
			/// A match cut short by a full caller buffer keeps its distance here and its remaining
			/// length in copyLength, so it resumes on the next Read.
			/// </summary>
			private int copyDistance = -1;

			private HuffmanTrees trees;

			private bool lastBlock;

			private int storedRemaining;

			/// <summary>
			/// Bit positions taken from BitReader.Position around header and data reads.
			/// </summary>
			private long blockStart;

			private long blockEnd;

			private bool finished;

			private int copyLength;

			/// <summary>
			/// Set once a Huffman block decodes its end symbol 256, after which ReadBlockData
			/// writes nothing for that block; stored blocks set it at the header because their data
			/// path does not check it.
			/// </summary>
			private bool blockDone;

			public Inflater(Stream input)
			{
				reader = new BitReader(input);
			}

			/// <summary>
			/// Fills up to count bytes across block boundaries: each 0 from ReadBlockData ends the
			/// current block, and a new header is read. After the last block is used up, finished
			/// stays true and every later call returns 0, so a short result means the data has
			/// ended.
			/// </summary>
			public int Read(byte[] buffer, int offset, int count)
			{
				if (count == 0 || finished)
				{
					return 0;
				}
				int total = 0;
				while (total < count)
				{
					while (blockType < 0 && !finished)
					{
						finished = !ReadBlockHeader();
					}
					if (finished)
					{
						break;
					}
					int read = ReadBlockData(buffer, offset + total, count - total);
					if (read <= 0)
					{
						blockType = -1;
					}
					else
					{
						total += read;
					}
				}
				return total;
			}

			/// <summary>
			/// Reads a 1-bit last-block flag and a 4-bit type. Type 8 aligns to a byte and takes
			/// its raw byte count as 16 bits XORed with a fixed constant. Type 4 uses the prebuilt
			/// HuffmanTables.Trees, and type 10 reads its own code lengths and builds trees from
			/// them. Once the previous header carried the last-block flag, it returns false without
			/// reading.
			/// </summary>
			private bool ReadBlockHeader()
			{
				if (lastBlock)
				{
					return false;
				}
				blockStart = reader.Position;
				lastBlock = reader.ReadBits(1) > 0;
				blockType = reader.ReadBits(4);
				if (blockType == 8)
				{
					reader.AlignToByte();
					int length = reader.ReadBits(16) ^ 32030;
					storedRemaining = length;
					trees = null;
					blockDone = true;
				}
				else if (blockType == 4)
				{
					storedRemaining = 0;
					trees = HuffmanTables.Trees;
					blockDone = false;
				}
				else if (blockType == 10)
				{
					HuffmanSymbol[] literalLengths;
					HuffmanSymbol[] distanceLengths;
					ReadDynamicLengths(reader, out literalLengths, out distanceLengths);
					storedRemaining = 0;
					trees = HuffmanTables.CreateTrees(literalLengths, distanceLengths);
					blockDone = false;
				}
				blockEnd = reader.Position;
				return true;
			}

			/// <summary>
			/// Returns the number of bytes written to buffer, where 0 tells Read the block is used
			/// up. Stored bytes are copied straight from the stream and also into the window, so
			/// later blocks can refer back to them.
			/// </summary>
			private int ReadBlockData(byte[] buffer, int offset, int count)
			{
				int start = offset;
				if (blockType == 8)
				{
					if (storedRemaining > 0)
					{
						int length = Math.Min(count, storedRemaining);
						reader.ReadBytes(buffer, offset, length);
						window.Write(buffer, offset, length);
						storedRemaining -= length;
						count -= length;
						offset += length;
					}
				}
				else if (!blockDone && trees != null)
				{
					// Finishes any match left over from the previous call before decoding new
					// symbols.
					if (copyLength > 0)
					{
						CopyMatch(buffer, ref offset, ref count);
					}
					while (count > 0)
					{
						int symbol = DecodeSymbol(reader, trees.LiteralTree);
						blockDone = symbol == 256;
						if (blockDone)
						{
							break;
						}
						if (symbol < 256)
						{
							buffer[offset++] = (byte)symbol;
							window.WriteByte((byte)symbol);
							count--;
						}
						else if (symbol <= 285)
						{
							// Symbols 257 to 285 are a length followed by a distance; a symbol
							// above 285 is decoded and then passed over without output.
							int length = ReadLength(reader, symbol);
							int distance = ReadDistance(reader, trees.DistanceTree);
							// A distance of 0 or one beyond the window cannot point at kept
							// output.
							if (distance <= 0 || distance > window.WindowSize)
							{
								throw new InvalidDataException("Invalid match distance.");
							}
							copyDistance = distance;
							copyLength = length;
							CopyMatch(buffer, ref offset, ref count);
						}
					}
				}
				blockEnd = reader.Position;
				return offset - start;
			}

			/// <summary>
			/// Copies min(copyLength, count) bytes from copyDistance back, fetching at most
			/// copyDistance bytes and repeating them when the match overlaps itself. With distance
			/// 2, length 5 and recent output "ab", the chunk "ab" is written twice and then "a",
			/// giving "ababa". Each piece also enters the window, and any length left over stays in
			/// copyLength.
			/// </summary>
			private void CopyMatch(byte[] buffer, ref int offset, ref int count)
			{
				int length = Math.Min(copyLength, count);
				byte[] chunk = window.GetRecentBytes(copyDistance, Math.Min(length, copyDistance));
				count -= length;
				copyLength -= length;
				while (length > chunk.Length)
				{
					Array.Copy(chunk, 0, buffer, offset, chunk.Length);
					offset += chunk.Length;
					length -= chunk.Length;
					window.Write(chunk, 0, chunk.Length);
				}
				Array.Copy(chunk, 0, buffer, offset, length);
				offset += length;
				window.Write(chunk, 0, length);
			}

			/// <summary>
			/// Decodes and drops count bytes in steps of up to 1024; returns false if the data ends
			/// first.
			/// </summary>
			public bool SkipBytes(int count)
			{
				byte[] buffer = new byte[1024];
				while (count > 0)
				{
					int read;
					if ((read = Read(buffer, 0, Math.Min(1024, count))) <= 0)
					{
						break;
					}
					count -= read;
				}
				return count <= 0;
			}

			/// <summary>
			/// Decodes and drops everything up to the end of the last block.
			/// </summary>
			public void DiscardAll()
			{
				byte[] buffer = new byte[1024];
				while (Read(buffer, 0, 1024) > 0)
				{
				}
			}

			/// <summary>
			/// Walks from the root one bit at a time until it reaches a leaf; stepping onto a
			/// missing child throws InvalidDataException.
			/// </summary>
			private static int DecodeSymbol(BitReader reader, TreeNode node)
			{
				while (node != null && !node.IsLeaf)
				{
					node = reader.ReadBits(1) > 0 ? node.Right : node.Left;
				}
				if (node == null)
				{
					throw new InvalidDataException("Invalid Huffman code.");
				}
				return node.Value;
			}

			/// <summary>
			/// HuffmanTables.GetLengthInfo supplies the base length and the number of extra bits,
			/// and the value of those bits is added to the base.
			/// </summary>
			private static int ReadLength(BitReader reader, int symbol)
			{
				int baseLength;
				int extraBits;
				HuffmanTables.GetLengthInfo(symbol, out baseLength, out extraBits);
				if (extraBits > 0)
				{
					return baseLength + reader.ReadBits(extraBits);
				}
				return baseLength;
			}

			private static int ReadDistance(BitReader reader, TreeNode tree)
			{
				int symbol = DecodeSymbol(reader, tree);
				// Guards both table lookups against a symbol that lies outside either table.
				if (symbol < 0 || symbol >= HuffmanTables.DistanceBases.Length || symbol >= HuffmanTables.DistanceExtraBits.Length)
				{
					throw new InvalidDataException("Invalid distance symbol.");
				}
				int distance = HuffmanTables.DistanceBases[symbol];
				int extraBits = HuffmanTables.DistanceExtraBits[symbol];
				if (extraBits > 0)
				{
					return distance + reader.ReadBits(extraBits);
				}
				return distance;
			}

			/// <summary>
			/// Header counts are 5 bits plus 257 literal lengths, 5 bits plus 1 distance lengths,
			/// and 4 bits plus 4 code-length lengths of 3 bits each. Those are stored in the slots
			/// named by CodeLengthOrder, and unlisted slots stay 0. Both lists are decoded as one
			/// run: with 260 literal and 3 distance lengths, indices 0-259 go to literals and
			/// 260-262 to distances before AssignCodes runs.
			/// </summary>
			private void ReadDynamicLengths(BitReader reader, out HuffmanSymbol[] literalLengths, out HuffmanSymbol[] distanceLengths)
			{
				int literalCount = reader.ReadBits(5) + 257;
				int distanceCount = reader.ReadBits(5) + 1;
				int codeLengthCount = reader.ReadBits(4) + 4;
				int[] order = HuffmanTables.CodeLengthOrder;
				int[] codeLengths = new int[19];
				for (int i = 0; i < codeLengthCount; i++)
				{
					codeLengths[order[i]] = reader.ReadBits(3);
				}
				TreeNode codeLengthTree = HuffmanTables.BuildTree(HuffmanTables.CreateSymbols(codeLengths));
				int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);
				literalLengths = new HuffmanSymbol[literalCount];
				for (int i = 0; i < literalCount; i++)
				{
					literalLengths[i].CodeLength = lengths[i];
				}
				HuffmanTables.AssignCodes(literalLengths);
				distanceLengths = new HuffmanSymbol[distanceCount];
				for (int i = 0; i < distanceCount; i++)
				{
					distanceLengths[i].CodeLength = lengths[i + literalCount];
				}
				HuffmanTables.AssignCodes(distanceLengths);
			}

			/// <summary>
			/// Symbols 0-15 are lengths, and 16 repeats the previous length 3-6 times using 2 extra
			/// bits. Symbols 17 and 18 skip 3-10 and 11-138 entries, which stay 0 from array
			/// creation. A 16 at index 0, or any repeat that would pass count, throws.
			/// </summary>
			private static int[] ReadCodeLengths(BitReader reader, TreeNode tree, int count)
			{
				int[] result = new int[count];
				int i = 0;
				while (i < count)
				{
					int symbol = DecodeSymbol(reader, tree);
					if (symbol < 16)
					{
						result[i] = symbol;
					}
					else if (symbol == 16)
					{
						int repeat = reader.ReadBits(2) + 3;
						if (i == 0 || i + repeat > count)
						{
							throw new InvalidDataException("Invalid code length repeat.");
						}
						for (int j = 0; j < repeat; j++)
						{
							result[i + j] = result[i - 1];
						}
						// The net advance is repeat, because the loop's own i++ adds the last
						// step: with extra bits of value 2, repeat is 5 and i moves from 4 to 9.
						i += repeat - 1;
					}
					else if (symbol == 17)
					{
						int zeros = reader.ReadBits(3) + 3;
						if (i + zeros > count)
						{
							throw new InvalidDataException("Invalid code length repeat.");
						}
						i += zeros - 1;
					}
					else if (symbol == 18)
					{
						int zeros = reader.ReadBits(7) + 11;
						if (i + zeros > count)
						{
							throw new InvalidDataException("Invalid code length repeat.");
						}
						i += zeros - 1;
					}
					i++;
				}
				return result;
			}
		}

		/// <summary>
		/// Bytes are appended above the bits already buffered, and bitOffset counts the low bits
		/// already used. Position counts every bit consumed, including bytes taken through
		/// ReadBytes and bits dropped by AlignToByte.
		/// </summary>
		private sealed class BitReader
		{
			private uint bitBuffer;

			private int bitOffset;

			private int bitCount;

			private Stream stream;

			internal long Position;

			internal BitReader(Stream input)
			{
				stream = input;
			}

			/// <summary>
			/// With buffered byte 0xB4 and bitOffset 0, ReadBits(3) returns 4 and leaves bitOffset
			/// at 3. Once all loaded bits are used the buffer is cleared, and once 8 or more are
			/// used they are shifted out. At end of stream ReadByte returns -1, and the checked
			/// cast to uint throws OverflowException.
			/// </summary>
			internal int ReadBits(int count)
			{
				Position += count;
				while (count > bitCount - bitOffset)
				{
					checked
					{
						bitBuffer |= (uint)stream.ReadByte() << bitCount;
					}
					bitCount += 8;
				}
				int result = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
				bitOffset += count;
				if (bitCount == bitOffset)
				{
					bitCount = (bitOffset = 0);
					bitBuffer = 0u;
				}
				else if (bitOffset >= 8)
				{
					bitBuffer >>= bitOffset;
					bitCount -= bitOffset;
					bitOffset = 0;
				}
				return result;
			}

			/// <summary>
			/// Drops every buffered bit not yet read and counts those bits in Position, so the next
			/// read starts on a fresh byte from the stream.
			/// </summary>
			internal void AlignToByte()
			{
				Position += bitCount - bitOffset;
				bitCount = (bitOffset = 0);
				bitBuffer = 0u;
			}

			/// <summary>
			/// Reads straight from the stream, bypassing the bit buffer; before stored data, the
			/// header code has just aligned and then read 16 bits, which leaves the buffer empty.
			/// Position grows by 8 for each byte actually read.
			/// </summary>
			internal void ReadBytes(byte[] buffer, int offset, int count)
			{
				int read = stream.Read(buffer, offset, count);
				Position += read << 3;
			}
		}

		/// <summary>
		/// Circular buffer of the last WindowSize output bytes, where position is the next slot to
		/// write and wraps to 0.
		/// </summary>
		private sealed class OutputWindow
		{
			private byte[] buffer;

			private int position;

			internal int WindowSize;

			/// <summary>
			/// Counts every byte ever written, without the WindowSize limit.
			/// </summary>
			internal long TotalWritten;

			internal OutputWindow(int size)
			{
				WindowSize = size;
				buffer = new byte[size];
			}

			internal void WriteByte(byte value)
			{
				int index = position++;
				if (position >= WindowSize)
				{
					position = 0;
				}
				buffer[index] = value;
				TotalWritten++;
			}

			/// <summary>
			/// A write of WindowSize bytes or more keeps only its last WindowSize bytes. Otherwise
			/// a write that crosses the end is split: with WindowSize 10, position 8 and count 5,
			/// two bytes go to slots 8-9, three go to 0-2, and position becomes 3.
			/// </summary>
			internal void Write(byte[] data, int offset, int count)
			{
				TotalWritten += count;
				if (count >= WindowSize)
				{
					Array.Copy(data, offset + count - WindowSize, buffer, 0, WindowSize);
					position = 0;
					return;
				}
				if (position + count > WindowSize)
				{
					int firstPart = WindowSize - position;
					int secondPart = position + count - WindowSize;
					Array.Copy(data, offset, buffer, position, firstPart);
					Array.Copy(data, offset + firstPart, buffer, 0, secondPart);
					position = secondPart;
					return;
				}
				Array.Copy(data, offset, buffer, position, count);
				position += count;
				if (position == WindowSize)
				{
					position = 0;
				}
			}

			/// <summary>
			/// Returns length bytes starting distance bytes back from position, wrapping to the end
			/// of the array when needed. With WindowSize 10, position 3, distance 5 and length 4,
			/// it copies slots 8-9 and then 0-1. CopyMatch keeps length no greater than distance.
			/// </summary>
			internal byte[] GetRecentBytes(int distance, int length)
			{
				byte[] result = new byte[length];
				if (position < distance)
				{
					int tail = distance - position;
					if (tail >= length)
					{
						Array.Copy(buffer, WindowSize - tail, result, 0, length);
						return result;
					}
					Array.Copy(buffer, WindowSize - tail, result, 0, tail);
					Array.Copy(buffer, 0, result, tail, length - tail);
					return result;
				}
				Array.Copy(buffer, position - distance, result, 0, length);
				return result;
			}
		}
	}
}
