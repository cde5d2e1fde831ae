/*
 * Builds the fixed tables of the DEFLATE format (RFC 1951) once in the static constructor. It also
 * turns symbol frequencies into length-limited code lengths, code lengths into canonical codes,
 * and canonical codes into binary decoding trees. Length and distance values map to a symbol plus
 * extra bits by binary search over the base tables, and runs of code lengths shrink with repeat
 * symbols 16, 17 and 18. A typical path is ComputeDeflateCodeLengths, then CreateCodesFromLengths,
 * then BuildTrees, while RunLengthEncodeCodeLengths and CodeLengthOrder serve the header that
 * carries those lengths. All tables are static and shared by every caller.
 */
using System;

internal sealed class DeflateTables
{
    /// <summary>
    /// Fixed literal/length codes for symbols 0–287; each Code is an integer read most-significant
    /// bit first and is Length bits long.
    /// </summary>
    internal static HuffmanCode[] FixedLiteralCodes;
    internal static HuffmanCode[] FixedDistanceCodes;
    /// <summary>
    /// Decoding trees for the fixed codes; BuildTrees puts the literal/length tree in Root and the
    /// distance tree in Sentinel.
    /// </summary>
    internal static RedBlackTree FixedTrees;
    /// <summary>
    /// Order in which the lengths of the code-length alphabet are written in a dynamic block
    /// header: the first length sent belongs to symbol 16, the second to 17, and so on.
    /// </summary>
    internal static readonly int[] CodeLengthOrder;
    /// <summary>
    /// Smallest match length for length symbols 257–285, indexed by symbol minus 257; the last
    /// entry, 258, stands for a single length.
    /// </summary>
    internal static readonly int[] LengthBase;
    internal static readonly int[] LengthExtraBits;
    internal static readonly int[] DistanceBase;
    internal static readonly int[] DistanceExtraBits;

    static DeflateTables()
    {
        FixedLiteralCodes = new HuffmanCode[288];
        FixedDistanceCodes = new HuffmanCode[32];

        CodeLengthOrder = new int[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

        LengthBase = new int[]
        {
            3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
            35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258
        };

        // Extra bit counts stay 0 for the first eight length symbols and for the last (258). From
        // index 8 they rise by one every four symbols: indices 8–11 get 1 bit, 12–15 get 2, and
        // 24–27 get 5.
        LengthExtraBits = new int[29];
        int extraBits = 0;
        for (int i = 8; i < 28; i++)
        {
            if (i % 4 == 0)
            {
                extraBits++;
            }
            LengthExtraBits[i] = extraBits;
        }

        DistanceBase = new int[]
        {
            1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
            257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
        };

        // Same pattern for distances: indices 0–3 need no extra bits, then each pair adds one, so
        // 4–5 get 1 bit and 28–29 get 13.
        DistanceExtraBits = new int[30];
        extraBits = 0;
        for (int i = 4; i < 30; i++)
        {
            if (i % 2 == 0)
            {
                extraBits++;
            }
            DistanceExtraBits[i] = extraBits;
        }

        // Fixed literal/length codes: 0–143 get 8-bit codes from 48, 144–255 get 9-bit codes from
        // 400, 256–279 get 7-bit codes from 0, and 280–287 get 8-bit codes from 192; byte 65 gets
        // 113, binary 01110001.
        for (int i = 0; i <= 143; i++)
        {
            FixedLiteralCodes[i].Code = 48 + i;
            FixedLiteralCodes[i].Length = 8;
        }
        for (int i = 144; i <= 255; i++)
        {
            FixedLiteralCodes[i].Code = 400 + i - 144;
            FixedLiteralCodes[i].Length = 9;
        }
        for (int i = 256; i <= 279; i++)
        {
            FixedLiteralCodes[i].Code = i - 256;
            FixedLiteralCodes[i].Length = 7;
        }
        for (int i = 280; i <= 287; i++)
        {
            FixedLiteralCodes[i].Code = 192 + i - 280;
            FixedLiteralCodes[i].Length = 8;
        }
        // Every distance symbol, including 30 and 31, gets the 5-bit code equal to its index.
        for (int i = 0; i <= 31; i++)
        {
            FixedDistanceCodes[i].Code = i;
            FixedDistanceCodes[i].Length = 5;
        }

        // Must run after the code arrays are filled, because the trees are built from the Code and
        // Length values set above.
        FixedTrees = BuildTrees(FixedLiteralCodes, FixedDistanceCodes);
    }

    /// <summary>
    /// Sums pairwise products over first's length; second must be at least as long, and an empty
    /// first yields 0.
    /// </summary>
    internal static int DotProduct(int[] first, int[] second)
    {
        int sum = 0;
        for (int i = 0; i < first.Length; i++)
        {
            sum += first[i] * second[i];
        }
        return sum;
    }

    /// <summary>
    /// Counts only Huffman bits under the fixed tables, leaving out the extra bits of lengths and
    /// distances; 10 literal bytes of value 65 cost 80 bits. Neither array may be longer than its
    /// fixed code array.
    /// </summary>
    internal static int ComputeEncodedBits(int[] literalCounts, int[] distanceCounts)
    {
        int bits = 0;
        for (int i = 0; i < literalCounts.Length; i++)
        {
            bits += literalCounts[i] * FixedLiteralCodes[i].Length;
        }
        for (int i = 0; i < distanceCounts.Length; i++)
        {
            bits += distanceCounts[i] * FixedDistanceCodes[i].Length;
        }
        return bits;
    }

    /// <summary>
    /// Wraps each length in a HuffmanCode and then fills in Code canonically; a length of 0 marks
    /// an unused symbol that gets no code.
    /// </summary>
    internal static HuffmanCode[] CreateCodesFromLengths(int[] lengths)
    {
        HuffmanCode[] codes = new HuffmanCode[lengths.Length];
        for (int i = 0; i < lengths.Length; i++)
        {
            codes[i].Length = lengths[i];
        }
        AssignCanonicalCodes(codes);
        return codes;
    }

    /// <summary>
    /// Codes of one length are consecutive in symbol order, and shorter codes come numerically
    /// first. Lengths [2,1,3,3] give codes 10, 0, 110 and 111. The codes array must not be empty.
    /// </summary>
    internal static void AssignCanonicalCodes(HuffmanCode[] codes)
    {
        int maxLength = codes[0].Length;
        for (int i = 1; i < codes.Length; i++)
        {
            if (maxLength < codes[i].Length)
            {
                maxLength = codes[i].Length;
            }
        }

        int[] lengthCounts = new int[maxLength + 1];
        for (int i = 0; i < codes.Length; i++)
        {
            lengthCounts[codes[i].Length]++;
        }

        int[] nextCode = new int[maxLength + 1];
        // Unused symbols must not take up code space, so their count is cleared before the first
        // code is computed.
        lengthCounts[0] = 0;
        int code = 0;
        for (int bits = 1; bits <= maxLength; bits++)
        {
            // Addition binds tighter than the shift, so this is (code + count of the previous
            // length) << 1, the first code of the current length.
            code = code + lengthCounts[bits - 1] << 1;
            nextCode[bits] = code;
        }

        // Symbols are visited in index order, which makes codes of equal length increase with
        // symbol number.
        for (int i = 0; i < codes.Length; i++)
        {
            int length = codes[i].Length;
            if (length != 0)
            {
                codes[i].Code = nextCode[length];
                nextCode[length]++;
            }
        }
    }

    internal static RedBlackTree BuildTrees(HuffmanCode[] literalCodes, HuffmanCode[] distanceCodes)
    {
        return new RedBlackTree { Root = BuildHuffmanTree(literalCodes), Sentinel = BuildHuffmanTree(distanceCodes) };
    }

    /// <summary>
    /// Collects every symbol with a nonzero length, storing its index in BitLength, and splits them
    /// recursively from the empty prefix at depth 0. With no used symbol the result is a single
    /// node with IsRed false and no children.
    /// </summary>
    internal static TreeNode BuildHuffmanTree(HuffmanCode[] codes)
    {
        SymbolEntry[] entries = new SymbolEntry[codes.Length];
        int count = 0;
        for (int i = 0; i < codes.Length; i++)
        {
            if (codes[i].Length > 0)
            {
                SymbolEntry entry = default(SymbolEntry);
                entry.Code = codes[i];
                entry.BitLength = (ushort)i;
                entries[count++] = entry;
            }
        }
        return BuildNode(entries, count, 0, 0);
    }

    /// <summary>
    /// Builds the node for the bit string prefix of length depth. An entry whose code equals that
    /// prefix exactly becomes this node's symbol (IsRed true, Key set). The rest go left or right
    /// by their bit at position depth, counted from the most significant bit. For code 101 of
    /// length 3 at depth 0 the tested bit is 1, so the entry goes right with prefix 1.
    /// </summary>
    private static TreeNode BuildNode(SymbolEntry[] entries, int count, int prefix, int depth)
    {
        SymbolEntry[] zeroBranch = new SymbolEntry[count];
        SymbolEntry[] oneBranch = new SymbolEntry[count];
        TreeNode node = new TreeNode();
        node.IsRed = false;
        int oneCount = 0;
        int zeroCount = 0;

        for (int i = 0; i < count; i++)
        {
            SymbolEntry entry = entries[i];
            if (entry.Code.Length == depth && entry.Code.Code == prefix)
            {
                node.IsRed = true;
                node.Key = entry.BitLength;
            }
            else if ((entry.Code.Code >> entry.Code.Length - depth - 1 & 1) != 0)
            {
                oneBranch[oneCount++] = entry;
            }
            else
            {
                zeroBranch[zeroCount++] = entry;
            }
        }

        // Children are built only for nodes that hold no symbol; with a prefix-free code the
        // matched entry is the only one that reaches its node.
        if (!node.IsRed)
        {
            if (zeroCount > 0)
            {
                node.Left = BuildNode(zeroBranch, zeroCount, prefix << 1, depth + 1);
            }
            if (oneCount > 0)
            {
                node.Right = BuildNode(oneBranch, oneCount, prefix << 1 | 1, depth + 1);
            }
        }
        return node;
    }

    /// <summary>
    /// The symbol must be 257–285; 266 gives base 13 with 1 extra bit, covering lengths 13–14.
    /// </summary>
    internal static void GetLengthInfo(int symbol, out int baseLength, out int extraBits)
    {
        baseLength = LengthBase[symbol - 257];
        extraBits = LengthExtraBits[symbol - 257];
    }

    /// <summary>
    /// Finds the largest base not above length: an exact hit returns its index, otherwise ~index is
    /// the insertion point and one less is the base below. Length 12 falls between 11 and 13,
    /// giving symbol 265 with extra value 1 in 1 bit. The length must be 3–258.
    /// </summary>
    internal static void GetLengthSymbol(int length, out int symbol, out int extraValue, out int extraBits)
    {
        int index = Array.BinarySearch<int>(LengthBase, length);
        if (index < 0)
        {
            index = ~index - 1;
        }
        symbol = index + 257;
        extraValue = length - LengthBase[index];
        extraBits = LengthExtraBits[index];
    }

    /// <summary>
    /// Same search over distance bases; distance 6 falls between 5 and 7, giving symbol 4 with
    /// extra value 1 in 1 bit. The distance must be 1–32768.
    /// </summary>
    internal static void GetDistanceSymbol(int distance, out int symbol, out int extraValue, out int extraBits)
    {
        int index = Array.BinarySearch<int>(DistanceBase, distance);
        if (index < 0)
        {
            index = ~index - 1;
        }
        symbol = index;
        extraValue = distance - DistanceBase[index];
        extraBits = DistanceExtraBits[index];
    }

    /// <summary>
    /// Used symbols get lengths no greater than maxLength; zero-frequency symbols get 0.
    /// </summary>
    internal static int[] ComputeLimitedCodeLengths(int[] frequencies, int maxLength)
    {
        return HuffmanCodeLengths.ComputeCodeLengths(frequencies, maxLength);
    }

    /// <summary>
    /// 15 is the longest literal/length or distance code DEFLATE allows.
    /// </summary>
    internal static int[] ComputeDeflateCodeLengths(int[] frequencies)
    {
        return HuffmanCodeLengths.ComputeCodeLengths(frequencies, 15);
    }

    /// <summary>
    /// Extra bits that follow each repeat symbol: 16 repeats the previous length 3–6 times, 17
    /// writes 3–10 zeros, and 18 writes 11–138 zeros.
    /// </summary>
    internal static int GetRepeatExtraBits(int symbol)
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
    /// The output is a flat list in which each 16, 17 or 18 is followed by its extra value, so a
    /// reader needs GetRepeatExtraBits to tell symbols from extras. Lengths [5,5,5,5,5] become 5,
    /// 16, 1, and a run of 20 zeros becomes 18, 9.
    /// </summary>
    internal static int[] RunLengthEncodeCodeLengths(int[] lengths, int offset, int count)
    {
        IntBuffer output = new IntBuffer();
        int position = 0;
        while (position < count)
        {
            if (lengths[offset + position] == 0)
            {
                int zeros = 0;
                do
                {
                    zeros++;
                }
                while (position + zeros < count && zeros < 138 && lengths[offset + position + zeros] == 0);

                // One or two zeros are written as plain zeros. The do-while above counts at least
                // one zero and stops at 138, the most that 18 can carry.
                if (zeros < 3)
                {
                    if (zeros >= 1)
                    {
                        output.Add(0);
                    }
                    if (zeros >= 2)
                    {
                        output.Add(0);
                    }
                }
                else if (zeros < 11)
                {
                    output.Add(17);
                    output.Add(zeros - 3);
                }
                else
                {
                    output.Add(18);
                    output.Add(zeros - 11);
                }
                position += zeros;
            }
            else
            {
                // A nonzero length is always written once as a literal; then up to six following
                // copies of it are counted for symbol 16.
                int value = lengths[offset + position++];
                output.Add(value);
                int repeats = 0;
                while (position + repeats < count && repeats < 6 && lengths[offset + position + repeats] == value)
                {
                    repeats++;
                }
                // With fewer than three copies, position is not advanced, so later passes write
                // each copy and may start their own run; [7,7,7] comes out as 7, 7, 7.
                if (repeats >= 3)
                {
                    output.Add(16);
                    output.Add(repeats - 3);
                    position += repeats;
                }
            }
        }
        return output.ToArray();
    }

    /// <summary>
    /// Computes length-limited code lengths by the package-merge method over the nonzero
    /// frequencies.
    /// </summary>
    private sealed class HuffmanCodeLengths
    {
        internal static int[] ComputeCodeLengths(int[] frequencies, int maxLength)
        {
            int[] symbols = new int[frequencies.Length];
            int[] sortedFrequencies = new int[frequencies.Length];
            for (int i = 0; i < symbols.Length; i++)
            {
                symbols[i] = i;
            }
            Array.Copy(frequencies, sortedFrequencies, frequencies.Length);
            // Sorts the frequencies ascending and reorders the symbol indices with them, so
            // symbols[k] is the symbol whose frequency is sortedFrequencies[k].
            Array.Sort<int, int>(sortedFrequencies, symbols);

            // Zero frequencies sort first and are skipped; only the used tail gets lengths.
            int firstUsed = 0;
            while (firstUsed < sortedFrequencies.Length && sortedFrequencies[firstUsed] == 0)
            {
                firstUsed++;
            }

            int[] used = new int[sortedFrequencies.Length - firstUsed];
            Array.Copy(sortedFrequencies, firstUsed, used, 0, used.Length);

            int[] usedLengths;
            if (used.Length == 0)
            {
                usedLengths = new int[0];
            }
            else if (used.Length == 1)
            {
                // A lone used symbol gets length 1; PackageMerge would give it 0, because it
                // selects symbolCount − 1 = 0 pairs.
                usedLengths = new int[] { 1 };
            }
            else
            {
                usedLengths = PackageMerge(used, maxLength);
            }

            int[] result = new int[frequencies.Length];
            for (int i = 0; i < usedLengths.Length; i++)
            {
                // Maps each length from its sorted position back to the original symbol index.
                result[symbols[i + firstUsed]] = usedLengths[i];
            }
            return result;
        }

        /// <summary>
        /// Weights must be ascending and at least two, and the limit can only be met when their
        /// count n is at most 2^maxLength. levels[0] holds the weights, and each higher level
        /// merges the pairwise sums of the level below with the weights again. From the top level
        /// down, the first 2·(n−1) items are scanned: an item equal to the next unclaimed weight
        /// adds one to that symbol's length, and any other item is a package whose two parts are
        /// scanned one level lower. Weights [1,1,2,4] with maxLength 3 give lengths [3,3,2,1].
        /// </summary>
        private static int[] PackageMerge(int[] weights, int maxLength)
        {
            int symbolCount = weights.Length;
            int[][] levels = new int[maxLength][];
            levels[0] = weights;

            int[] packages = new int[weights.Length / 2];
            for (int i = 0; i < packages.Length; i++)
            {
                packages[i] = weights[i * 2] + weights[i * 2 + 1];
            }

            for (int level = 1; level < maxLength; level++)
            {
                int[] merged = MergeSorted(packages, weights);
                levels[level] = merged;
                packages = new int[merged.Length / 2];
                for (int i = 0; i < packages.Length; i++)
                {
                    packages[i] = merged[i * 2] + merged[i * 2 + 1];
                }
            }

            int[] lengths = new int[symbolCount];
            int take = symbolCount - 1;
            for (int level = maxLength - 1; level >= 0; level--)
            {
                int[] items = levels[level];
                int symbolIndex = 0;
                int packageCount = 0;
                for (int i = 0; i < take * 2; i++)
                {
                    // Matching is by value; MergeSorted places a weight before an equal package,
                    // so a tie is claimed as a symbol first.
                    if (symbolIndex < weights.Length && weights[symbolIndex] == items[i])
                    {
                        lengths[symbolIndex]++;
                        symbolIndex++;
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
        /// Two-way merge of ascending arrays; on equal values the element from second is taken
        /// first.
        /// </summary>
        private static int[] MergeSorted(int[] first, int[] second)
        {
            int[] result = new int[first.Length + second.Length];
            int i = 0;
            int j = 0;
            int k = 0;
            while (i < first.Length && j < second.Length)
            {
                if (first[i] < second[j])
                {
                    result[k++] = first[i++];
                }
                else
                {
                    result[k++] = second[j++];
                }
            }
            while (i < first.Length)
            {
                result[k++] = first[i++];
            }
            while (j < second.Length)
            {
                result[k++] = second[j++];
            }
            return result;
        }
    }

    /// <summary>
    /// Pairs a symbol's HuffmanCode with the symbol's index, which BuildHuffmanTree stores in
    /// BitLength.
    /// </summary>
    private struct SymbolEntry
    {
        internal HuffmanCode Code;
        internal ushort BitLength;
    }
}
