/*
 * Builds the Huffman tables for DEFLATE-style compression and the helpers around them: the fixed
 * literal/length and distance codes, their bit trees, and the base and extra-bit tables for
 * lengths and distances. The static constructor fills the fixed code arrays first and only then
 * derives FixedTrees from them. For custom codes, frequencies go through CodeLengthLimiter to get
 * bounded lengths, BuildCodes turns lengths into canonical codes, BuildTree turns codes into a
 * binary tree, and EncodeCodeLengths run-length encodes a length list. The lookup methods map
 * between symbol numbers and base values plus extra bits.
 */
using System;

internal sealed class HuffmanTables
{
    /// <summary>
    /// Fixed literal/length code with 288 entries, filled by the static constructor; ComputeCost
    /// reads its lengths.
    /// </summary>
    internal static HuffmanCode[] LiteralLengthCodes;

    internal static HuffmanCode[] DistanceCodes;

    /// <summary>
    /// Bit trees for the two fixed arrays; valid only because the constructor builds them after
    /// both arrays are filled.
    /// </summary>
    internal static NodePair3 FixedTrees;

    /// <summary>
    /// Order in which the 19 code-length code lengths are stored.
    /// </summary>
    internal static readonly int[] CodeLengthOrder;

    internal static readonly int[] LengthBase;

    internal static readonly int[] LengthExtraBits;

    internal static readonly int[] DistanceBase;

    internal static readonly int[] DistanceExtraBits;

    static HuffmanTables()
    {
        LiteralLengthCodes = new HuffmanCode[288];
        DistanceCodes = new HuffmanCode[32];

        CodeLengthOrder = new int[19]
        {
            16, 17, 18, 0, 8, 7, 9, 6, 10, 5,
            11, 4, 12, 3, 13, 2, 14, 1, 15
        };

        // Entry i is the smallest length that symbol 257 + i covers; the next entry bounds its
        // range, and 258 stands alone.
        LengthBase = new int[29]
        {
            3, 4, 5, 6, 7, 8, 9, 10, 11, 13,
            15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
            67, 83, 99, 115, 131, 163, 195, 227, 258
        };

        LengthExtraBits = new int[29];
        int extraBits = 0;
        // Indices 0 to 7 keep 0 extra bits, 8 to 11 get 1, and so on up to 24 to 27 with 5; index
        // 28 is never reached, so length 258 has no extra bits.
        for (int index = 8; index < 28; index++)
        {
            if (index % 4 == 0)
                extraBits++;
            LengthExtraBits[index] = extraBits;
        }

        DistanceBase = new int[30]
        {
            1, 2, 3, 4, 5, 7, 9, 13, 17, 25,
            33, 49, 65, 97, 129, 193, 257, 385, 513, 769,
            1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
        };

        DistanceExtraBits = new int[30];
        extraBits = 0;
        // Indices 0 to 3 keep 0, then each pair gains one bit, so 4 and 5 get 1 and 28 and 29 get
        // 13.
        for (int index = 4; index < 30; index++)
        {
            if (index % 2 == 0)
                extraBits++;
            DistanceExtraBits[index] = extraBits;
        }

        // Fixed codes: symbols 0 to 143 use 8-bit codes 48 to 191, 144 to 255 use 9-bit codes 400
        // to 511, 256 to 279 use 7-bit codes 0 to 23, and 280 to 287 use 8-bit codes 192 to 199.
        for (int symbol = 0; symbol <= 143; symbol++)
        {
            LiteralLengthCodes[symbol].Code = 48 + symbol;
            LiteralLengthCodes[symbol].Length = 8;
        }
        for (int symbol = 144; symbol <= 255; symbol++)
        {
            LiteralLengthCodes[symbol].Code = 400 + symbol - 144;
            LiteralLengthCodes[symbol].Length = 9;
        }
        for (int symbol = 256; symbol <= 279; symbol++)
        {
            LiteralLengthCodes[symbol].Code = symbol - 256;
            LiteralLengthCodes[symbol].Length = 7;
        }
        for (int symbol = 280; symbol <= 287; symbol++)
        {
            LiteralLengthCodes[symbol].Code = 192 + symbol - 280;
            LiteralLengthCodes[symbol].Length = 8;
        }
        // All 32 distance symbols get 5-bit codes equal to their number, although only 30 have
        // bases.
        for (int symbol = 0; symbol <= 31; symbol++)
        {
            DistanceCodes[symbol].Code = symbol;
            DistanceCodes[symbol].Length = 5;
        }

        FixedTrees = BuildTrees(LiteralLengthCodes, DistanceCodes);
    }

    /// <summary>
    /// Reads second at every index of first, so second must be at least as long.
    /// </summary>
    internal static int DotProduct(int[] first, int[] second)
    {
        int sum = 0;
        for (int index = 0; index < first.Length; index++)
        {
            sum += first[index] * second[index];
        }
        return sum;
    }

    /// <summary>
    /// Sums count times fixed code length; extra bits are not included, and literalCounts may have
    /// at most 288 entries and distanceCounts at most 32.
    /// </summary>
    internal static int ComputeCost(int[] literalCounts, int[] distanceCounts)
    {
        int cost = 0;
        for (int index = 0; index < literalCounts.Length; index++)
        {
            cost += literalCounts[index] * LiteralLengthCodes[index].Length;
        }
        for (int index = 0; index < distanceCounts.Length; index++)
        {
            cost += distanceCounts[index] * DistanceCodes[index].Length;
        }
        return cost;
    }

    /// <summary>
    /// Entries with length 0 keep code 0 and are skipped by BuildTree.
    /// </summary>
    internal static HuffmanCode[] BuildCodes(int[] lengths)
    {
        HuffmanCode[] codes = new HuffmanCode[lengths.Length];
        for (int index = 0; index < lengths.Length; index++)
        {
            codes[index].Length = lengths[index];
        }
        AssignCanonicalCodes(codes);
        return codes;
    }

    internal static void AssignCanonicalCodes(HuffmanCode[] codes)
    {
        // Reads codes[0], so an empty array throws.
        int maxLength = codes[0].Length;
        for (int index = 1; index < codes.Length; index++)
        {
            if (maxLength < codes[index].Length)
                maxLength = codes[index].Length;
        }

        int[] lengthCounts = new int[maxLength + 1];
        for (int index = 0; index < codes.Length; index++)
        {
            lengthCounts[codes[index].Length]++;
        }

        int[] nextCode = new int[maxLength + 1];
        int code = 0;
        // Unused symbols must not take code space, so the count for length 0 is cleared.
        lengthCounts[0] = 0;
        for (int bits = 1; bits <= maxLength; bits++)
        {
            // The addition binds before the shift, so this is (code + count) << 1. For lengths
            // {2,1,3,3} the starting codes are 0 for 1 bit, 2 for 2 bits and 6 for 3 bits, giving
            // symbols 2 (10), 0 (0), 6 (110) and 7 (111).
            code = code + lengthCounts[bits - 1] << 1;
            nextCode[bits] = code;
        }

        for (int index = 0; index < codes.Length; index++)
        {
            int length = codes[index].Length;
            if (length != 0)
            {
                // Within one length, codes rise with symbol number.
                codes[index].Code = nextCode[length];
                nextCode[length]++;
            }
        }
    }

    internal static NodePair3 BuildTrees(HuffmanCode[] literalCodes, HuffmanCode[] distanceCodes)
    {
        return new NodePair3
        {
            First = BuildTree(literalCodes),
            Second = BuildTree(distanceCodes)
        };
    }

    internal static TreeNode3 BuildTree(HuffmanCode[] codes)
    {
        // Only symbols with a nonzero length enter the tree.
        SymbolEntry[] entries = new SymbolEntry[codes.Length];
        int count = 0;
        for (int symbol = 0; symbol < codes.Length; symbol++)
        {
            if (codes[symbol].Length > 0)
            {
                SymbolEntry entry = default(SymbolEntry);
                entry.Code = codes[symbol];
                entry.Symbol = (ushort)symbol;
                entries[count++] = entry;
            }
        }
        return BuildSubtree(entries, count, 0, 0);
    }

    /// <summary>
    /// All entries passed here share the first depth bits, equal to prefix. An entry whose whole
    /// code equals prefix makes this node a leaf, and children are then not built.
    /// </summary>
    private static TreeNode3 BuildSubtree(SymbolEntry[] entries, int count, int prefix, int depth)
    {
        SymbolEntry[] zeroBranch = new SymbolEntry[count];
        SymbolEntry[] oneBranch = new SymbolEntry[count];
        TreeNode3 node = new TreeNode3();
        node.IsLeaf = false;
        int oneCount = 0;
        int zeroCount = 0;

        for (int index = 0; index < count; index++)
        {
            SymbolEntry entry = entries[index];
            if (entry.Code.Length == depth && entry.Code.Code == prefix)
            {
                node.IsLeaf = true;
                node.Code = entry.Symbol;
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

        if (!node.IsLeaf)
        {
            // A 0 bit leads Left and a 1 bit leads Right.
            if (zeroCount > 0)
                node.Left = BuildSubtree(zeroBranch, zeroCount, prefix << 1, depth + 1);
            if (oneCount > 0)
                node.Right = BuildSubtree(oneBranch, oneCount, prefix << 1 | 1, depth + 1);
        }
        return node;
    }

    internal static void GetLengthInfo(int code, out int baseLength, out int extraBits)
    {
        // Expects code 257 to 285; code 266 gives base 13 with 1 extra bit.
        baseLength = LengthBase[code - 257];
        extraBits = LengthExtraBits[code - 257];
    }

    internal static void GetLengthCodeDetails(int length, out int code, out int extraValue, out int extraBits)
    {
        // An exact match gives its index; otherwise ~index is the insertion point, and one less is
        // the largest base not above length. Length 14 gives code 266, extra value 1 in 1 bit; 258
        // gives code 285 with 0 bits; a length below 3 gives index -1 and throws.
        int index = Array.BinarySearch(LengthBase, length);
        if (index < 0)
            index = ~index - 1;
        code = index + 257;
        extraValue = length - LengthBase[index];
        extraBits = LengthExtraBits[index];
    }

    internal static void GetDistanceCodeDetails(int distance, out int code, out int extraValue, out int extraBits)
    {
        // Same search as for lengths: distance 100 gives code 13, extra value 3 in 5 bits;
        // distance 0 throws.
        int index = Array.BinarySearch(DistanceBase, distance);
        if (index < 0)
            index = ~index - 1;
        code = index;
        extraValue = distance - DistanceBase[index];
        extraBits = DistanceExtraBits[index];
    }

    internal static int[] LimitLengths(int[] frequencies, int maxBits)
    {
        return CodeLengthLimiter.ComputeLengths(frequencies, maxBits);
    }

    internal static int[] LimitLengthsToMax15(int[] frequencies)
    {
        return CodeLengthLimiter.ComputeLengths(frequencies, 15);
    }

    /// <summary>
    /// 16 repeats the previous length 3 to 6 times, 17 writes 3 to 10 zeros, and 18 writes 11 to
    /// 138 zeros.
    /// </summary>
    internal static int GetRepeatExtraBits(int code)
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
    /// Symbols and extra values share one output list: 16, 17 and 18 are each followed by their
    /// extra value, which a caller writes using GetRepeatExtraBits.
    /// </summary>
    internal static int[] EncodeCodeLengths(int[] lengths, int offset, int count)
    {
        IntList3 output = new IntList3();
        int position = 0;
        while (position < count)
        {
            if (lengths[offset + position] == 0)
            {
                int run = 0;
                do
                {
                    run++;
                }
                while (position + run < count && run < 138 && lengths[offset + position + run] == 0);

                if (run < 3)
                {
                    if (run >= 1)
                        output.Add(0);
                    if (run >= 2)
                        output.Add(0);
                }
                else if (run < 11)
                {
                    output.Add(17);
                    output.Add(run - 3);
                }
                else
                {
                    output.Add(18);
                    output.Add(run - 11);
                }
                position += run;
            }
            else
            {
                int value = lengths[offset + position++];
                output.Add(value);

                int repeat = 0;
                // At most 6 copies fit one 16. For five 5s this gives 5, 16, 1; for three 5s only
                // 2 repeats are found, so they are left for later passes and written one by one.
                while (position + repeat < count && repeat < 6 && lengths[offset + position + repeat] == value)
                {
                    repeat++;
                }

                if (repeat >= 3)
                {
                    output.Add(16);
                    output.Add(repeat - 3);
                    position += repeat;
                }
            }
        }
        return output.ToArray();
    }

    private sealed class CodeLengthLimiter
    {
        internal static int[] ComputeLengths(int[] frequencies, int maxBits)
        {
            // Array.Sort moves symbols along with their frequencies, so symbols[i] keeps track of
            // which symbol now sits at position i.
            int[] symbols = new int[frequencies.Length];
            int[] sortedFrequencies = new int[frequencies.Length];
            for (int index = 0; index < symbols.Length; index++)
            {
                symbols[index] = index;
            }
            Array.Copy(frequencies, sortedFrequencies, frequencies.Length);
            Array.Sort(sortedFrequencies, symbols);

            int firstUsed = 0;
            while (firstUsed < sortedFrequencies.Length && sortedFrequencies[firstUsed] == 0)
            {
                firstUsed++;
            }

            int[] usedFrequencies = new int[sortedFrequencies.Length - firstUsed];
            Array.Copy(sortedFrequencies, firstUsed, usedFrequencies, 0, usedFrequencies.Length);

            int[] usedLengths;
            // No used symbol gives all zeros; a single one gets length 1, since a code needs at
            // least one bit.
            if (usedFrequencies.Length == 0)
                usedLengths = new int[0];
            else if (usedFrequencies.Length == 1)
                usedLengths = new int[] { 1 };
            else
                usedLengths = PackageMerge(usedFrequencies, maxBits);

            int[] lengths = new int[frequencies.Length];
            for (int index = 0; index < usedLengths.Length; index++)
            {
                // Lengths are in ascending frequency order, so they are mapped back through the
                // sorted symbol numbers.
                lengths[symbols[index + firstUsed]] = usedLengths[index];
            }
            return lengths;
        }

        /// <summary>
        /// Package-merge over ascending frequencies: each level pairs adjacent items into packages
        /// (an odd last item is dropped) and merges them with the symbols. The backward pass then
        /// takes 2(n - 1) items from the top level, adds one bit to each symbol it meets, and takes
        /// twice as many items from the level below as there were packages. Frequencies {1,1,2,4}
        /// with maxBits 3 give lengths {3,3,2,1}.
        /// </summary>
        private static int[] PackageMerge(int[] frequencies, int maxBits)
        {
            int symbolCount = frequencies.Length;
            int[][] levels = new int[maxBits][];
            levels[0] = frequencies;

            int[] packages = new int[frequencies.Length / 2];
            for (int index = 0; index < packages.Length; index++)
            {
                packages[index] = frequencies[index * 2] + frequencies[index * 2 + 1];
            }

            for (int level = 1; level < maxBits; level++)
            {
                int[] merged = Merge(packages, frequencies);
                levels[level] = merged;
                packages = new int[merged.Length / 2];
                for (int index = 0; index < packages.Length; index++)
                {
                    packages[index] = merged[index * 2] + merged[index * 2 + 1];
                }
            }

            int[] lengths = new int[symbolCount];
            int active = symbolCount - 1;
            for (int level = maxBits - 1; level >= 0; level--)
            {
                int[] items = levels[level];
                int packageCount = 0;
                int symbol = 0;
                for (int item = 0; item < active * 2; item++)
                {
                    // Symbols are recognised by value against the next unused one; this depends on
                    // Merge placing a symbol before an equal package.
                    if (symbol < frequencies.Length && frequencies[symbol] == items[item])
                    {
                        lengths[symbol]++;
                        symbol++;
                    }
                    else
                    {
                        packageCount++;
                    }
                }
                active = packageCount;
            }
            return lengths;
        }

        /// <summary>
        /// Both inputs must be ascending. On a tie the item from second is taken first.
        /// </summary>
        private static int[] Merge(int[] first, int[] second)
        {
            int[] merged = new int[first.Length + second.Length];
            int firstIndex = 0;
            int secondIndex = 0;
            int mergedIndex = 0;

            while (firstIndex < first.Length && secondIndex < second.Length)
            {
                if (first[firstIndex] < second[secondIndex])
                    merged[mergedIndex++] = first[firstIndex++];
                else
                    merged[mergedIndex++] = second[secondIndex++];
            }
            while (firstIndex < first.Length)
            {
                merged[mergedIndex++] = first[firstIndex++];
            }
            while (secondIndex < second.Length)
            {
                merged[mergedIndex++] = second[secondIndex++];
            }
            return merged;
        }
    }

    /// <summary>
    /// Pairs a code with its symbol number so a tree leaf can report which symbol it decodes.
    /// </summary>
    private struct SymbolEntry
    {
        internal HuffmanCode Code;

        internal ushort Symbol;
    }
}
