/*
 * Holds the DEFLATE Huffman tables and the helpers built on them. The static constructor fills the
 * fixed literal/length and distance codes and the length and distance base and extra-bit tables,
 * then builds decoding trees from those codes. AssignCodes turns any set of code lengths into
 * canonical codes, and BuildTree turns codes into a binary tree read most significant bit first.
 * GetLengthCode and GetDistanceCode map match lengths and distances to a symbol plus extra bits,
 * and GetLengthInfo maps a length symbol back. For dynamic codes, TreeBuilder computes
 * length-limited code lengths by package-merge, and RunLengthEncode packs a sequence of code
 * lengths with symbols 16, 17 and 18.
 */
using System;

namespace Compression
{
    internal sealed class HuffmanTables
    {
        /// <summary>
        /// Fixed literal/length code with 288 entries indexed by symbol, where lengths start at
        /// symbol 257; filled by the static constructor and read by WeightedCost.
        /// </summary>
        internal static HuffmanSymbol[] LiteralSymbols;
        internal static HuffmanSymbol[] DistanceSymbols;
        /// <summary>
        /// Trees for the fixed code; built last in the static constructor because BuildTree reads
        /// the codes set just before it.
        /// </summary>
        internal static HuffmanTrees Trees;
        /// <summary>
        /// Order in which code-length-code lengths are written in a dynamic block header.
        /// </summary>
        internal static readonly int[] CodeLengthOrder;
        /// <summary>
        /// Index is symbol minus 257, and each entry is the smallest length that symbol covers; the
        /// values must stay ascending for the binary search in GetLengthCode.
        /// </summary>
        internal static readonly int[] LengthBases;
        internal static readonly int[] LengthExtraBits;
        internal static readonly int[] DistanceBases;
        internal static readonly int[] DistanceExtraBits;

        static HuffmanTables()
        {
            LiteralSymbols = new HuffmanSymbol[288];
            DistanceSymbols = new HuffmanSymbol[32];

            CodeLengthOrder = new int[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

            LengthBases = new int[]
            {
                3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
                35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258
            };

            // Indices 0-7 and 28 stay 0; from index 8 the count rises by one every four entries,
            // giving 1 for 8-11 up to 5 for 24-27. Example: index 13 (base 23) gets 2 bits,
            // covering lengths 23-26.
            LengthExtraBits = new int[29];
            int extra = 0;
            for (int i = 8; i < 28; i++)
            {
                if (i % 4 == 0)
                {
                    extra++;
                }
                LengthExtraBits[i] = extra;
            }

            DistanceBases = new int[]
            {
                1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
                257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
            };

            // Indices 0-3 stay 0; from index 4 the count rises every two entries, giving 1 for 4-5
            // up to 13 for 28-29. Example: index 13 (base 97) gets 5 bits, covering distances
            // 97-128.
            DistanceExtraBits = new int[30];
            extra = 0;
            for (int i = 4; i < 30; i++)
            {
                if (i % 2 == 0)
                {
                    extra++;
                }
                DistanceExtraBits[i] = extra;
            }

            // The four ranges get 7, 8 and 9-bit codes that run consecutively from 48, 400, 0 and
            // 192, which is exactly what canonical assignment gives for these lengths: 24
            // seven-bit codes start at 0, 152 eight-bit codes at 48, and 112 nine-bit codes at
            // 400.
            for (int i = 0; i <= 143; i++)
            {
                LiteralSymbols[i].Code = 48 + i;
                LiteralSymbols[i].CodeLength = 8;
            }
            for (int i = 144; i <= 255; i++)
            {
                LiteralSymbols[i].Code = 400 + i - 144;
                LiteralSymbols[i].CodeLength = 9;
            }
            for (int i = 256; i <= 279; i++)
            {
                LiteralSymbols[i].Code = i - 256;
                LiteralSymbols[i].CodeLength = 7;
            }
            for (int i = 280; i <= 287; i++)
            {
                LiteralSymbols[i].Code = 192 + i - 280;
                LiteralSymbols[i].CodeLength = 8;
            }

            // Every distance symbol gets a 5-bit code equal to its index.
            for (int i = 0; i <= 31; i++)
            {
                DistanceSymbols[i].Code = i;
                DistanceSymbols[i].CodeLength = 5;
            }

            Trees = CreateTrees(LiteralSymbols, DistanceSymbols);
        }

        /// <summary>
        /// Sums values[i] * weights[i] over the length of values, so weights must be at least that
        /// long; int arithmetic wraps on overflow in the default unchecked context.
        /// </summary>
        internal static int DotProduct(int[] values, int[] weights)
        {
            int sum = 0;
            for (int i = 0; i < values.Length; i++)
            {
                sum = sum + values[i] * weights[i];
            }
            return sum;
        }

        /// <summary>
        /// Bits needed to code the given counts with the fixed code, counting only Huffman code
        /// bits, not extra bits. Count arrays may be shorter than 288 and 32 but not longer.
        /// Example: ten 'A' literals (8 bits each) plus one symbol 256 (7 bits) cost 87.
        /// </summary>
        internal static int WeightedCost(int[] literalCounts, int[] distanceCounts)
        {
            int cost = 0;
            for (int i = 0; i < literalCounts.Length; i++)
            {
                cost = cost + literalCounts[i] * LiteralSymbols[i].CodeLength;
            }
            for (int i = 0; i < distanceCounts.Length; i++)
            {
                cost += distanceCounts[i] * DistanceSymbols[i].CodeLength;
            }
            return cost;
        }

        /// <summary>
        /// A length of 0 marks an unused symbol, which gets no code.
        /// </summary>
        internal static HuffmanSymbol[] CreateSymbols(int[] lengths)
        {
            HuffmanSymbol[] symbols = new HuffmanSymbol[lengths.Length];
            for (int i = 0; i < lengths.Length; i++)
            {
                symbols[i].CodeLength = lengths[i];
            }
            AssignCodes(symbols);
            return symbols;
        }

        /// <summary>
        /// Canonical code assignment: shorter codes come first, and symbols of equal length take
        /// consecutive codes in index order. An empty array throws on the first read.
        /// </summary>
        internal static void AssignCodes(HuffmanSymbol[] symbols)
        {
            int maxLength = symbols[0].CodeLength;
            for (int i = 1; i < symbols.Length; i++)
            {
                if (maxLength < symbols[i].CodeLength)
                {
                    maxLength = symbols[i].CodeLength;
                }
            }

            int[] lengthCounts = new int[maxLength + 1];
            for (int i = 0; i < symbols.Length; i++)
            {
                lengthCounts[symbols[i].CodeLength]++;
            }

            int[] nextCode = new int[maxLength + 1];
            int code = 0;
            // Clearing the zero-length count keeps unused symbols from shifting the first code of
            // length 1.
            lengthCounts[0] = 0;
            for (int bits = 1; bits <= maxLength; bits++)
            {
                // Each length's first code is the previous length's first code plus that length's
                // count, shifted left one bit. Example lengths {2,1,3,3}: counts 0,1,1,2 give
                // first codes 0, 2 and 6 for lengths 1, 2 and 3.
                code = (code + lengthCounts[bits - 1]) << 1;
                nextCode[bits] = code;
            }

            // Finishing the example, the four symbols get codes 10, 0, 110 and 111.
            for (int i = 0; i < symbols.Length; i++)
            {
                int length = symbols[i].CodeLength;
                if (length != 0)
                {
                    symbols[i].Code = nextCode[length];
                    nextCode[length]++;
                }
            }
        }

        internal static HuffmanTrees CreateTrees(HuffmanSymbol[] literalSymbols, HuffmanSymbol[] distanceSymbols)
        {
            return new HuffmanTrees
            {
                LiteralTree = BuildTree(literalSymbols),
                DistanceTree = BuildTree(distanceSymbols)
            };
        }

        /// <summary>
        /// Symbols with a non-positive length get no leaf; each kept entry remembers its index,
        /// which becomes the leaf value.
        /// </summary>
        internal static TreeNode BuildTree(HuffmanSymbol[] symbols)
        {
            SymbolEntry[] entries = new SymbolEntry[symbols.Length];
            int count = 0;
            for (int i = 0; i < symbols.Length; i++)
            {
                if (symbols[i].CodeLength <= 0)
                {
                    continue;
                }
                SymbolEntry entry = default(SymbolEntry);
                entry.Symbol = symbols[i];
                // Indices above 65535 wrap in this cast.
                entry.Index = (ushort)i;
                entries[count++] = entry;
            }
            return BuildNode(entries, count, 0, 0);
        }

        /// <summary>
        /// An entry whose length equals depth and whose code equals prefix makes this node a leaf,
        /// which returns at once without children. Other entries go to the 0 or 1 subtree by their
        /// bit at this depth; Left follows 0, Right follows 1, and a side with no entries stays
        /// unset. Example: code 110 of length 3 goes right, right, left, then becomes the leaf at
        /// depth 3 with prefix 6.
        /// </summary>
        private static TreeNode BuildNode(SymbolEntry[] entries, int count, int prefix, int depth)
        {
            SymbolEntry[] zeroBranch = new SymbolEntry[count];
            SymbolEntry[] oneBranch = new SymbolEntry[count];
            TreeNode node = new TreeNode();
            node.IsLeaf = false;
            int zeroCount = 0;
            int oneCount = 0;

            for (int i = 0; i < count; i++)
            {
                SymbolEntry entry = entries[i];
                if (entry.Symbol.CodeLength == depth && entry.Symbol.Code == prefix)
                {
                    node.IsLeaf = true;
                    node.Value = entry.Index;
                    continue;
                }

                // CodeLength - depth - 1 is the position of this depth's bit counted from the
                // least significant end.
                if (((entry.Symbol.Code >> (entry.Symbol.CodeLength - depth - 1)) & 1) != 0)
                {
                    oneBranch[oneCount++] = entry;
                }
                else
                {
                    zeroBranch[zeroCount++] = entry;
                }
            }

            if (node.IsLeaf)
            {
                return node;
            }
            if (zeroCount > 0)
            {
                node.Left = BuildNode(zeroBranch, zeroCount, prefix << 1, depth + 1);
            }
            if (oneCount > 0)
            {
                node.Right = BuildNode(oneBranch, oneCount, (prefix << 1) | 1, depth + 1);
            }
            return node;
        }

        /// <summary>
        /// Symbol must be 257-285; symbol 265 gives base 11 with 1 extra bit, so it covers lengths
        /// 11-12.
        /// </summary>
        internal static void GetLengthInfo(int symbol, out int baseLength, out int extraBits)
        {
            baseLength = LengthBases[symbol - 257];
            extraBits = LengthExtraBits[symbol - 257];
        }

        /// <summary>
        /// Length must be 3-258; a length below 3 makes the index -1, and the array read throws.
        /// </summary>
        internal static void GetLengthCode(int length, out int symbol, out int extraValue, out int extraBits)
        {
            int index = Array.BinarySearch<int>(LengthBases, length);
            if (index < 0)
            {
                // A miss returns the complement of the insertion point, and one less than that is
                // the last base not above the value. Example: length 12 is missed with insertion
                // point 9 (base 13), so index 8 gives symbol 265 with extra value 1 in 1 bit.
                // Length 258 is found at index 28, giving symbol 285 with no extra bits.
                index = ~index - 1;
            }
            symbol = index + 257;
            extraValue = length - LengthBases[index];
            extraBits = LengthExtraBits[index];
        }

        /// <summary>
        /// Same search over DistanceBases: distance 100 lies between 97 and 129, giving symbol 13
        /// with extra value 3 in 5 bits. A distance below 1 makes the index -1, and the array read
        /// throws.
        /// </summary>
        internal static void GetDistanceCode(int distance, out int symbol, out int extraValue, out int extraBits)
        {
            int index = Array.BinarySearch<int>(DistanceBases, distance);
            if (index < 0)
            {
                index = ~index - 1;
            }
            symbol = index;
            extraValue = distance - DistanceBases[index];
            extraBits = DistanceExtraBits[index];
        }

        internal static int[] BuildLengths(int[] frequencies, int maxLength)
        {
            return TreeBuilder.BuildHuffmanLengths(frequencies, maxLength);
        }

        /// <summary>
        /// Caps codes at 15 bits, the longest DEFLATE allows for literal/length and distance codes.
        /// </summary>
        internal static int[] BuildLimitedLengths(int[] frequencies)
        {
            return TreeBuilder.BuildHuffmanLengths(frequencies, 15);
        }

        /// <summary>
        /// 16 repeats the previous length 3-6 times, 17 writes 3-10 zeros and 18 writes 11-138
        /// zeros; symbols 0-15 are plain lengths with no extra bits.
        /// </summary>
        internal static int GetCodeLengthExtraBits(int symbol)
        {
            switch (symbol)
            {
                case 16:
                    return 2;
                case 17:
                    return 3;
                case 18:
                    return 7;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Encodes lengths[offset] to lengths[offset + count - 1]. Each 16, 17 or 18 is followed
        /// directly in the output by its extra value, which is not a separate symbol. Example:
        /// 5,5,5,5,5,0,0 gives 5, 16, 1, 0, 0.
        /// </summary>
        internal static int[] RunLengthEncode(int[] lengths, int offset, int count)
        {
            IntList result = new IntList();
            int i = 0;
            while (i < count)
            {
                if (lengths[offset + i] == 0)
                {
                    // Zero runs stop at 138, the most one 18 can express, and the rest starts a
                    // new run: 140 zeros give 18, 127 and then 0, 0.
                    int run = 0;
                    do
                    {
                        run++;
                    }
                    while (i + run < count && run < 138 && lengths[offset + i + run] == 0);

                    // Runs of 1-2 zeros stay literal because 17 needs at least 3.
                    if (run < 3)
                    {
                        if (run >= 1)
                        {
                            result.Add(0);
                        }
                        if (run >= 2)
                        {
                            result.Add(0);
                        }
                    }
                    else if (run < 11)
                    {
                        result.Add(17);
                        result.Add(run - 3);
                    }
                    else
                    {
                        result.Add(18);
                        result.Add(run - 11);
                    }
                    i += run;
                    continue;
                }

                // A non-zero length is always written literally first, because 16 can only repeat
                // the previous length; then up to six following equal lengths are counted.
                int value = lengths[offset + i++];
                result.Add(value);
                int repeat = 0;
                while (i + repeat < count && repeat < 6 && lengths[offset + i + repeat] == value)
                {
                    repeat++;
                }
                // With fewer than three repeats, those lengths are not consumed; the next pass
                // writes each one literally or starts its own repeat check.
                if (repeat < 3)
                {
                    continue;
                }
                result.Add(16);
                result.Add(repeat - 3);
                i += repeat;
            }
            return result.ToArray();
        }

        /// <summary>
        /// Computes length-limited Huffman code lengths from symbol frequencies.
        /// </summary>
        private sealed class TreeBuilder
        {
            /// <summary>
            /// Sorts frequencies ascending while order tracks each original index. Zero frequencies
            /// sort first and are skipped, so they keep length 0. A single used symbol gets length
            /// 1 so it still has a code, and with none used every length stays 0.
            /// </summary>
            internal static int[] BuildHuffmanLengths(int[] frequencies, int maxLength)
            {
                int[] order = new int[frequencies.Length];
                int[] sorted = new int[frequencies.Length];
                for (int i = 0; i < order.Length; i++)
                {
                    order[i] = i;
                }
                Array.Copy(frequencies, sorted, frequencies.Length);
                Array.Sort<int, int>(sorted, order);

                int first = 0;
                while (first < sorted.Length && sorted[first] == 0)
                {
                    first++;
                }

                int[] used = new int[sorted.Length - first];
                Array.Copy(sorted, first, used, 0, used.Length);

                int[] usedLengths;
                if (used.Length == 0)
                {
                    usedLengths = new int[0];
                }
                else if (used.Length == 1)
                {
                    usedLengths = new int[] { 1 };
                }
                else
                {
                    usedLengths = PackageMerge(used, maxLength);
                }

                int[] lengths = new int[frequencies.Length];
                for (int i = 0; i < usedLengths.Length; i++)
                {
                    // order[i + first] is the original index of the i-th used symbol in sorted
                    // order.
                    lengths[order[i + first]] = usedLengths[i];
                }
                return lengths;
            }

            /// <summary>
            /// Takes ascending, non-zero frequencies. Level 0 is the symbols themselves; each
            /// higher level merges the originals with packages, which are sums of adjacent pairs
            /// from the level below, and an odd last item is dropped. A valid result needs at most
            /// 2^maxLength symbols.
            /// </summary>
            private static int[] PackageMerge(int[] frequencies, int maxLength)
            {
                int symbolCount = frequencies.Length;
                int[][] levels = new int[maxLength][];
                levels[0] = frequencies;

                int[] packages = new int[frequencies.Length / 2];
                for (int i = 0; i < packages.Length; i++)
                {
                    packages[i] = frequencies[i * 2] + frequencies[i * 2 + 1];
                }

                for (int level = 1; level < maxLength; level++)
                {
                    int[] merged = Merge(packages, frequencies);
                    levels[level] = merged;
                    packages = new int[merged.Length / 2];
                    for (int i = 0; i < packages.Length; i++)
                    {
                        packages[i] = merged[i * 2] + merged[i * 2 + 1];
                    }
                }

                // The top level yields 2n-2 items. Each original among the items taken at a level
                // adds one bit to that symbol's length, and twice the number of packages taken is
                // how many items the next level down yields. Example: 1,1,2 with maxLength 2 gives
                // level 1 as 1,1,2,2; its 4 items add a bit to each symbol and include one
                // package, so level 0 yields 2 items and the lengths become 2, 2, 1.
                int[] lengths = new int[symbolCount];
                int take = symbolCount - 1;
                for (int level = maxLength - 1; level >= 0; level--)
                {
                    int[] items = levels[level];
                    int packageCount = 0;
                    int symbol = 0;
                    for (int j = 0; j < take * 2; j++)
                    {
                        // Originals are matched by value in ascending order, which depends on
                        // Merge putting an original before a package of equal value.
                        if (symbol < frequencies.Length && frequencies[symbol] == items[j])
                        {
                            lengths[symbol]++;
                            symbol++;
                        }
                        else
                        {
                            packageCount++;
                        }
                    }
                    take = packageCount;
                }
                return lengths;
            }

            /// <summary>
            /// Two-way merge of ascending arrays; on a tie the original goes first.
            /// </summary>
            private static int[] Merge(int[] packages, int[] originals)
            {
                int[] merged = new int[packages.Length + originals.Length];
                int p = 0;
                int o = 0;
                int m = 0;

                while (p < packages.Length && o < originals.Length)
                {
                    if (packages[p] < originals[o])
                    {
                        merged[m++] = packages[p++];
                    }
                    else
                    {
                        merged[m++] = originals[o++];
                    }
                }
                while (p < packages.Length)
                {
                    merged[m++] = packages[p++];
                }
                while (o < originals.Length)
                {
                    merged[m++] = originals[o++];
                }
                return merged;
            }
        }

        /// <summary>
        /// Keeps a symbol's position in the alphabet after BuildTree drops unused symbols, so the
        /// leaf can report it.
        /// </summary>
        private struct SymbolEntry
        {
            internal HuffmanSymbol Symbol;
            internal ushort Index;
        }
    }
}
