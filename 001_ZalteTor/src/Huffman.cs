/*
 * Holds the Deflate tables and builds the Huffman structures a Deflate coder needs. The static
 * constructor fills the extra-bit and distance tables and the fixed literal/length and distance
 * codes, then turns those fixed codes into FixedTables. Code lengths move through three stages.
 * ForwardTransform turns symbol weights into length-limited code lengths. ToCodeEntries and
 * AssignCanonicalCodes turn those lengths into canonical code values. BuildTables and BuildTree
 * turn the codes into binary trees. DecodeLength and DecodeDistance map a match length or distance
 * to its symbol and extra bits, and RunLengthEncode packs a code-length array using the repeat
 * symbols 16, 17 and 18.
 */
using System;
using System.Linq;

#pragma warning disable
internal sealed class DeflateTables2
{
    /// <summary>
    /// Fixed literal/length code for symbols 0 to 287, filled by the static constructor.
    /// </summary>
    internal static CodeEntry[] FixedLiteralCodes;

    internal static CodeEntry[] FixedDistanceCodes;

    internal static NodePair FixedTables;

    /// <summary>
    /// Order in which a dynamic Deflate block header lists the 19 code-length-alphabet lengths.
    /// </summary>
    internal static readonly int[] CodeLengthOrder = new int[19]
      {
        16, 17, 18, 0, 8, 7, 9, 6, 10, 5,
        11, 4, 12, 3, 13, 2, 14, 1, 15
      };

    /// <summary>
    /// Smallest match length for each length symbol 257 to 285, indexed by symbol minus 257.
    /// </summary>
    internal static readonly int[] LengthBase = new int[29]
      {
        3, 4, 5, 6, 7, 8, 9, 10, 11, 13,
        15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
        67, 83, 99, 115, 131, 163, 195, 227, 258
      };

    internal static readonly int[] LengthExtraBits;
    internal static readonly int[] DistanceBase;
    internal static readonly int[] DistanceExtraBits;

    /// <summary>
    /// The field initializers for CodeLengthOrder and LengthBase have already run here; everything
    /// below must be filled before BuildTables reads the fixed codes at the end.
    /// </summary>
    static DeflateTables2()
    {
        LengthExtraBits = new int[29];
        int lengthBits = 0;
        // Indexes 0 to 7 and 28 keep 0 extra bits; from 8 the count rises by one every four
        // symbols, giving 1 for 8-11 up to 5 for 24-27.
        for (int index = 8; index < 28; ++index)
        {
            if (index % 4 == 0)
            {
                lengthBits++;
            }
            LengthExtraBits[index] = lengthBits;
        }
        // Each base is the previous base plus 2 to the previous symbol's extra bits, e.g. 9 + 2^2
        // = 13 for symbol 7.
        DistanceBase = new int[30];
        DistanceBase[0] = 1;
        DistanceBase[1] = 2;
        DistanceBase[2] = 3;
        DistanceBase[3] = 4;
        DistanceBase[4] = 5;
        DistanceBase[5] = 7;
        DistanceBase[6] = 9;
        DistanceBase[7] = 13;
        DistanceBase[8] = 17;
        DistanceBase[9] = 25;
        DistanceBase[10] = 33;
        DistanceBase[11] = 49;
        DistanceBase[12] = 65;
        DistanceBase[13] = 97;
        DistanceBase[14] = 129;
        DistanceBase[15] = 193;
        DistanceBase[16] = 257;
        DistanceBase[17] = 385;
        DistanceBase[18] = 513;
        DistanceBase[19] = 769;
        DistanceBase[20] = 1025;
        DistanceBase[21] = 1537;
        DistanceBase[22] = 2049;
        DistanceBase[23] = 3073;
        DistanceBase[24] = 4097;
        DistanceBase[25] = 6145;
        DistanceBase[26] = 8193;
        DistanceBase[27] = 12289;
        DistanceBase[28] = 16385;
        DistanceBase[29] = 24577;
        DistanceExtraBits = new int[30];
        int distanceBits = 0;
        // Symbols 0 to 3 keep 0 extra bits; from 4 the count rises by one every two symbols,
        // reaching 13 for 28 and 29.
        for (int index = 4; index < 30; ++index)
        {
            if (index % 2 == 0)
            {
                distanceBits++;
            }
            DistanceExtraBits[index] = distanceBits;
        }

        #region Defining Huffman tables
        // These are the canonical codes for lengths 8, 9, 7, 8: 24 codes of 7 bits start at 0, the
        // 152 of 8 bits start at (0+24)<<1 = 48, and the 112 of 9 bits start at (48+152)<<1 = 400,
        // with 280-287 taking 8-bit codes 192-199 after 0-143 use 48-191.
        FixedLiteralCodes = new CodeEntry[288];
        for (int index = 0; index < 144; ++index)
        {
            FixedLiteralCodes[index].Value = 48 + index;
            FixedLiteralCodes[index].Length = 8;
        }
        for (int index = 144; index < 256; ++index)
        {
            FixedLiteralCodes[index].Value = 400 + index - 144;
            FixedLiteralCodes[index].Length = 9;
        }
        for (int index = 256; index < 280; ++index)
        {
            FixedLiteralCodes[index].Value = index - 256;
            FixedLiteralCodes[index].Length = 7;
        }
        for (int index = 280; index < 288; ++index)
        {
            FixedLiteralCodes[index].Value = 192 + index - 280;
            FixedLiteralCodes[index].Length = 8;
        }
        // All distance codes are 5 bits long, so each code value equals its symbol.
        FixedDistanceCodes = new CodeEntry[32];
        for (int index = 0; index <= 31; ++index)
        {
            FixedDistanceCodes[index].Value = index;
            FixedDistanceCodes[index].Length = 5;
        }
        // Runs last because it reads both fixed code arrays built above.
        FixedTables = DeflateTables2.BuildTables(DeflateTables2.FixedLiteralCodes, DeflateTables2.FixedDistanceCodes);
        #endregion
    }

    /// <summary>
    /// Sums counts[i] * weights[i] over the length of counts, so weights must be at least that
    /// long.
    /// </summary>
    internal static int DotProduct(int[] counts, int[] weights)
    {
        int num = 0;
        for (int index = 0; index < counts.Length; ++index)
        {
            num += counts[index] * weights[index];
        }
        return num;
    }

    /// <summary>
    /// Bit cost of the given symbol counts under the fixed codes, code bits only, without extra
    /// bits; ten symbol 65 (8 bits) plus one symbol 256 (7 bits) cost 87.
    /// </summary>
    internal static int CodeLengthCost(int[] literalCounts, int[] distanceCounts)
    {
        int num = 0;
        for (int index = 0; index < literalCounts.Length; ++index)
        {
            num += literalCounts[index] * DeflateTables2.FixedLiteralCodes[index].Length;
        }
        for (int index = 0; index < distanceCounts.Length; ++index)
        {
            num += distanceCounts[index] * DeflateTables2.FixedDistanceCodes[index].Length;
        }
        return num;
    }

    /// <summary>
    /// A length of 0 leaves a symbol without a code.
    /// </summary>
    internal static CodeEntry[] ToCodeEntries(int[] lengths)
    {
        CodeEntry[] arrayCodeTable = new CodeEntry[lengths.Length];
        for (int index = 0; index < lengths.Length; ++index)
        {
            arrayCodeTable[index].Length = lengths[index];
        }
        DeflateTables2.AssignCanonicalCodes(arrayCodeTable);
        return arrayCodeTable;
    }

    /// <summary>
    /// Assigns canonical codes in place: codes of one length are consecutive in symbol order, and
    /// each length's first code follows from the counts of shorter lengths. For lengths {2,1,3,3}
    /// the first codes are 0, 2 and 6, so the symbols get 10, 0, 110 and 111. codes must be
    /// non-empty because codes[0] seeds the maximum.
    /// </summary>
    internal static void AssignCanonicalCodes(CodeEntry[] codes)
    {
        int first = codes[0].Length;
        for (int index1 = 1; index1 < codes.Length; ++index1)
        {
            if (first < codes[index1].Length)
            {
                first = codes[index1].Length;
            }
        }
        int[] lengthCounts = new int[first + 1];
        for (int index2 = 0; index2 < codes.Length; ++index2)
        {
            lengthCounts[codes[index2].Length]++;
        }
        int[] nextCodes = new int[first + 1];
        int code = 0;
        // Unused symbols were counted under length 0; clearing that count keeps them from shifting
        // the first codes.
        lengthCounts[0] = 0;
        for (int index4 = 1; index4 <= first; ++index4)
        {
            // This parses as (code + count) << 1: the first code of one length is one past the
            // last code of the previous length, with one more bit.
            code = code + lengthCounts[index4 - 1] << 1;
            nextCodes[index4] = code;
        }
        for (int index5 = 0; index5 < codes.Length; ++index5)
        {
            int length = codes[index5].Length;
            if (length != 0)
            {
                codes[index5].Value = nextCodes[length];
                ++nextCodes[length];
            }
        }
    }

    internal static NodePair BuildTables(CodeEntry[] literalCodes, CodeEntry[] distanceCodes)
    {
        return new NodePair()
        {
            First = DeflateTables2.BuildTree(literalCodes),
            Second = DeflateTables2.BuildTree(distanceCodes)
        };
    }

    /// <summary>
    /// Only symbols with a code enter the tree, and each keeps its index as the symbol number
    /// stored in its leaf.
    /// </summary>
    internal static TreeNode2 BuildTree(CodeEntry[] codes)
    {
        DeflateTables2.SymbolEntry[] entries = new DeflateTables2.SymbolEntry[codes.Length];
        int length = 0;
        for (int index = 0; index < codes.Length; ++index)
        {
            if (codes[index].Length > 0)
            {
                DeflateTables2.SymbolEntry entry;
                entry.Code = codes[index];
                entry.Symbol = (ushort)index;
                entries[length++] = entry;
            }
        }
        return DeflateTables2.BuildNode(entries, length, 0, 0);
    }

    /// <summary>
    /// Builds the node reached by the top depth bits of prefix; every entry passed in starts with
    /// prefix. A code ending at this depth makes the node a marked leaf. The other entries are
    /// split by their next bit, most significant first, into Left for 0 and Right for 1.
    /// </summary>
    private static TreeNode2 BuildNode(DeflateTables2.SymbolEntry[] entries, int count, int prefix, int depth)
    {
        DeflateTables2.SymbolEntry[] zeroEntries = new DeflateTables2.SymbolEntry[count];
        DeflateTables2.SymbolEntry[] oneEntries = new DeflateTables2.SymbolEntry[count];
        TreeNode2 node = new TreeNode2();
        node.Marked = false;
        int oneCount = 0;
        int zeroCount = 0;
        for (int index = 0; index < count; ++index)
        {
            DeflateTables2.SymbolEntry entry = entries[index];
            if (entry.Code.Length == depth && entry.Code.Value == prefix)
            {
                node.Marked = true;
                node.Weight = entry.Symbol;
            }
            else if ((entry.Code.Value >> entry.Code.Length - depth - 1 & 1) == 0)
            {
                zeroEntries[zeroCount++] = entry;
            }
            else
            {
                oneEntries[oneCount++] = entry;
            }
        }
        // A leaf gets no children, because in a prefix code no other code continues a complete
        // one.
        if (!node.Marked)
        {
            if (zeroCount > 0)
            {
                node.Left = DeflateTables2.BuildNode(zeroEntries, zeroCount, prefix << 1, depth + 1);
            }
            if (oneCount > 0)
            {
                node.Right = DeflateTables2.BuildNode(oneEntries, oneCount, prefix << 1 | 1, depth + 1);
            }
        }
        return node;
    }

    /// <summary>
    /// Takes a length symbol 257-285; symbol 269 gives base 19 and 2 extra bits.
    /// </summary>
    internal static void GetLengthInfo(int code, out int baseLength, out int extraBits)
    {
        baseLength = DeflateTables2.LengthBase[code - 257];
        extraBits = DeflateTables2.LengthExtraBits[code - 257];
    }

    /// <summary>
    /// Maps a match length 3-258 to its symbol and extra bits. On a miss, BinarySearch returns the
    /// complement of the insertion point, so ~index - 1 is the largest base not above length. For
    /// example, 20 falls after 19 and gives symbol 269, 2 extra bits and extra value 1.
    /// </summary>
    internal static void DecodeLength(int length, out int code, out int extraValue, out int extraBits)
    {
        int index = Array.BinarySearch<int>(DeflateTables2.LengthBase, length);
        if (index < 0)
        {
            index = ~index - 1;
        }
        code = index + 257;
        extraBits = DeflateTables2.LengthExtraBits[index];
        extraValue = length - DeflateTables2.LengthBase[index];
    }

    /// <summary>
    /// The same search over distances 1-32768: distance 100 falls after base 97 and gives symbol
    /// 13, 5 extra bits and extra value 3.
    /// </summary>
    internal static void DecodeDistance(int distance, out int code, out int extraValue, out int extraBits)
    {
        int index = Array.BinarySearch<int>(DeflateTables2.DistanceBase, distance);
        if (index < 0)
        {
            index = ~index - 1;
        }
        code = index;
        extraBits = DeflateTables2.DistanceExtraBits[index];
        extraValue = distance - DeflateTables2.DistanceBase[index];
    }

    /// <summary>
    /// Code lengths come out no longer than maxLength; weight-0 symbols get length 0.
    /// </summary>
    internal static int[] ForwardTransform(int[] weights, int maxLength)
    {
        return DeflateTables2.BurrowsWheeler.Forward(weights, maxLength);
    }

    internal static int[] ForwardTransformDefault(int[] weights)
    {
        // 15 is the longest code length Deflate allows.
        return DeflateTables2.BurrowsWheeler.Forward(weights, 15);
    }

    /// <summary>
    /// Width of the count field after a code-length symbol: 16 repeats the previous length 3-6
    /// times, 17 writes 3-10 zeros, and 18 writes 11-138 zeros.
    /// </summary>
    internal static int CodeLengthRepeatBits(int code)
    {
        switch (code)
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
    /// Returns a flat list in which each 16, 17 or 18 is followed by its count minus that symbol's
    /// minimum; 0,0,0,0,5,5,5,5,5 becomes 17,1, 5, 16,1.
    /// </summary>
    internal static int[] RunLengthEncode(int[] lengths, int offset, int count)
    {
        IntList list = new IntList();
        int index = 0;
        while (index < count)
        {
            if (lengths[offset + index] == 0)
            {
                int run = 0;
                do
                {
                    ++run;
                }
                while (index + run < count && run < 138 && lengths[offset + index + run] == 0);
                // One or two zeros stay plain because 17 needs at least 3; runs stop at 138, the
                // most one 18 covers.
                if (run < 3)
                {
                    if (run >= 1)
                        list.Add(0);
                    if (run >= 2)
                        list.Add(0);
                }
                else if (run < 11)
                {
                    list.Add(17);
                    list.Add(run - 3);
                }
                else
                {
                    list.Add(18);
                    list.Add(run - 11);
                }
                index += run;
            }
            else
            {
                // A nonzero length is written once, and up to 6 following copies may fold into one
                // 16.
                int code = lengths[offset + index++];
                list.Add(code);
                int repeat = 0;
                while (index + repeat < count && repeat < 6 && lengths[offset + index + repeat] == code)
                {
                    ++repeat;
                }
                // With fewer than 3 copies nothing is consumed, and the next pass writes them as
                // plain lengths.
                if (repeat >= 3)
                {
                    list.Add(16);
                    list.Add(repeat - 3);
                    index += repeat;
                }
            }
        }
        return list.ToArray();
    }

    private sealed class BurrowsWheeler
    {
        /// <summary>
        /// Sorts weights with their symbol indices carried along and skips the zeros. It computes
        /// lengths for the rest and writes each one back at its original index. Weights {0,5,1,1}
        /// give leaves 1,1,5 for symbols 2,3,1 and end as {0,1,2,2}. A single used symbol gets
        /// length 1 rather than 0.
        /// </summary>
        internal static int[] Forward(int[] weights, int maxLength)
        {
            int[] symbols = new int[weights.Length];
            int[] sorted = new int[weights.Length];
            for (int index = 0; index < symbols.Length; ++index)
                symbols[index] = index;
            Array.Copy((Array)weights, (Array)sorted, weights.Length);
            // symbols is reordered in step, so symbols[i] names the weight now at sorted[i].
            Array.Sort<int, int>(sorted, symbols);
            int zeroCount = 0;
            while (zeroCount < sorted.Length && sorted[zeroCount] == 0)
                ++zeroCount;
            int[] used = new int[sorted.Length - zeroCount];
            Array.Copy((Array)sorted, zeroCount, (Array)used, 0, used.Length);
            int[] codeLengths;
            if (used.Length == 0)
                codeLengths = new int[0];
            else if (used.Length == 1)
                codeLengths = new int[1] { 1 };
            else
                codeLengths = DeflateTables2.BurrowsWheeler.ComputeLengths(used, maxLength);
            int[] result = new int[weights.Length];
            for (int index = 0; index < codeLengths.Length; ++index)
            {
                result[symbols[index + zeroCount]] = codeLengths[index];
            }
            return result;
        }

        /// <summary>
        /// Package-merge over ascending leaves: level 0 is the leaves, and each higher level merges
        /// the leaves with sums of adjacent pairs from the level below. Walking down from the top,
        /// it takes 2(count-1) items and adds one to each taken leaf's length; each lower level
        /// then takes twice the packages just seen. For leaves 1,1,5 the top [1,1,2,5,7] gives
        /// 1,1,5 and one package, and the next level gives 1,1, so the lengths are 2,2,1.
        /// </summary>
        private static int[] ComputeLengths(int[] weights, int maxLength)
        {
            int count = weights.Length;
            int[][] levels = new int[maxLength][];
            levels[0] = weights;
            // An odd last item has no partner and forms no package.
            int[] pairs = new int[weights.Length / 2];
            for (int index = 0; index < pairs.Length; ++index)
                pairs[index] = weights[index * 2] + weights[index * 2 + 1];
            for (int level = 1; level < maxLength; ++level)
            {
                int[] merged = DeflateTables2.BurrowsWheeler.Merge(pairs, weights);
                levels[level] = merged;
                pairs = new int[merged.Length / 2];
                for (int index = 0; index < pairs.Length; ++index)
                    pairs[index] = merged[index * 2] + merged[index * 2 + 1];
            }
            int[] lengths = new int[count];
            int limit = count - 1;
            for (int level = maxLength - 1; level >= 0; --level)
            {
                int[] items = levels[level];
                int packages = 0;
                int leaf = 0;
                for (int position = 0; position < limit * 2; ++position)
                {
                    // A leaf is recognized by value at the leaf pointer, which relies on Merge
                    // placing a leaf before an equal package.
                    if (leaf < weights.Length && weights[leaf] == items[position])
                    {
                        ++lengths[leaf];
                        ++leaf;
                    }
                    else
                    {
                        ++packages;
                    }
                }
                limit = packages;
            }
            return lengths;
        }

        /// <summary>
        /// On a tie it takes from right first, which in ComputeLengths puts the leaf before an
        /// equal package.
        /// </summary>
        private static int[] Merge(int[] left, int[] right)
        {
            int[] numArray = new int[left.Length + right.Length];
            int index1 = 0;
            int length = 0;
            while (index1 < left.Length && length < right.Length)
            {
                if (left[index1] < right[length])
                {
                    numArray[index1 + length] = left[index1];
                    ++index1;
                }
                else
                {
                    numArray[index1 + length] = right[length];
                    ++length;
                }
            }
            for (; index1 < left.Length; ++index1)
                numArray[index1 + length] = left[index1];
            for (; length < right.Length; ++length)
                numArray[index1 + length] = right[length];
            return numArray;
        }
    }

    private struct SymbolEntry
    {
        internal CodeEntry Code;
        internal ushort Symbol;
    }

}

/// <summary>
/// A decode-tree node: Left follows a 0 bit and Right a 1 bit, and a marked node is a leaf whose
/// Weight is the symbol.
/// </summary>
internal sealed class TreeNode2
{
    internal ushort Weight;
    internal bool Marked;
    internal TreeNode2 Left;
    internal TreeNode2 Right;
}


internal struct NodePair
{
    internal TreeNode2 First;
    internal TreeNode2 Second;
}
