/*
 * Builds the Deflate tables a compressor needs: the fixed literal/length and distance Huffman
 * codes, the base values and extra-bit counts of length and distance symbols, and decoding trees
 * for the fixed codes. The static constructor fills every table once and builds the fixed-code
 * trees last with BuildTables. Encoder helpers split a match length or distance into a symbol plus
 * extra bits and estimate the cost of the fixed codes. They also compute length-limited code
 * lengths by package-merge, which AssignCanonicalCodes then turns into canonical codes.
 * EncodeLengths run-length codes a length table with the repeat symbols 16, 17 and 18, whose
 * extra-bit widths come from GetRepeatExtraBits.
 */
using System;

internal sealed class DeflateTables3 {
    internal static HuffmanCode2[] FixedLiteralCodes;
    internal static HuffmanCode2[] FixedDistanceCodes;
    /// <summary>
    /// Decoding trees for the fixed codes, built last in the static constructor so that both code
    /// arrays are already filled.
    /// </summary>
    internal static NodePair2 FixedCodeTables;
    /// <summary>
    /// Order in which the code lengths of the 19-symbol code-length alphabet are written in a
    /// dynamic block header.
    /// </summary>
    internal static readonly int[] CodeLengthOrder;
    /// <summary>
    /// Indexed by length symbol minus 257; symbol 285 maps to the single length 258.
    /// </summary>
    internal static readonly int[] LengthBase;
    internal static readonly int[] LengthExtraBits;
    internal static readonly int[] DistanceBase;
    internal static readonly int[] DistanceExtraBits;

    static DeflateTables3()
    {
        int i;
        int extraBits;

        FixedLiteralCodes = new HuffmanCode2[288];
        FixedDistanceCodes = new HuffmanCode2[32];

        CodeLengthOrder = new int[] {
            16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15
        };

        LengthBase = new int[] {
            3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
            35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258
        };

        LengthExtraBits = new int[29];
        extraBits = 0;
        // Indices 8 to 27 are filled in groups of four: 8–11 get 1 extra bit and 24–27 get 5,
        // while 0–7 and 28 stay 0.
        for (i = 8; i < 28; i++)
        {
            if (i % 4 == 0)
            {
                extraBits++;
            }
            LengthExtraBits[i] = extraBits;
        }

        DistanceBase = new int[] {
            1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
            257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
        };

        DistanceExtraBits = new int[30];
        extraBits = 0;
        // Indices from 4 on are filled in pairs: 4–5 get 1 bit and 28–29 get 13, while 0–3 stay 0.
        for (i = 4; i < 30; i++)
        {
            if (i % 2 == 0)
            {
                extraBits++;
            }
            DistanceExtraBits[i] = extraBits;
        }

        // create static trees
        i = 0;
        // Symbols 0–143 get 8 bits from 0x30, 144–255 get 9 bits from 0x190, 256–279 get 7 bits
        // from 0, and 280–287 get 8 bits from 0xC0. Each loop continues i from the previous one.
        // These values equal what AssignCanonicalCodes would produce for those lengths.
        while (i <= 143)
        {
            FixedLiteralCodes[i].b = 0x030 + i;
            FixedLiteralCodes[i].c = 8;
            i++;
        }
        while (i <= 255)
        {
            FixedLiteralCodes[i].b = 0x190 + i - 144;
            FixedLiteralCodes[i].c = 9;
            i++;
        }
        while (i <= 279)
        {
            FixedLiteralCodes[i].b = 0x000 + i - 256;
            FixedLiteralCodes[i].c = 7;
            i++;
        }
        while (i <= 287)
        {
            FixedLiteralCodes[i].b = 0x0c0 + i - 280;
            FixedLiteralCodes[i].c = 8;
            i++;
        }

        // All 32 distance symbols, including 30 and 31, get 5-bit codes equal to their index.
        for (i = 0; i < 32; i++)
        {
            FixedDistanceCodes[i].b = i;
            FixedDistanceCodes[i].c = 5;
        }
        FixedCodeTables = BuildTables(FixedLiteralCodes, FixedDistanceCodes);
    }

    /// <summary>
    /// weights must have at least values.Length entries.
    /// </summary>
    internal static int DotProduct(int[] values, int[] weights)
    {
        int i;
        int ret;

        ret = 0;
        for (i = 0; i < values.Length; i++)
        {
            ret += values[i] * weights[i];
        }
        return ret;
    }

    /// <summary>
    /// Counts the bits the symbols would take under the fixed codes, without extra bits. The arrays
    /// may be at most 288 and 32 entries long.
    /// </summary>
    internal static int CalculateCost(int[] literalFrequencies, int[] distanceFrequencies)
    {
        int i;
        int ret;

        ret = 0;
        for (i = 0; i < literalFrequencies.Length; i++)
        {
            ret += literalFrequencies[i] * FixedLiteralCodes[i].c;
        }
        for (i = 0; i < distanceFrequencies.Length; i++)
        {
            ret += distanceFrequencies[i] * FixedDistanceCodes[i].c;
        }
        return ret;
    }

    /// <summary>
    /// A length of 0 marks an unused symbol, which keeps code 0.
    /// </summary>
    internal static HuffmanCode2[] CreateCodes(int[] lengths)
    {
        int i;
        HuffmanCode2[] ret = new HuffmanCode2[lengths.Length];

        for (i = 0; i < lengths.Length; i++)
        {
            ret[i].c = lengths[i];
        }
        AssignCanonicalCodes(ret);
        return ret;
    }

    /// <summary>
    /// Canonical assignment: codes of one length are consecutive in symbol order. Example: lengths
    /// {2,1,3,3} give nextCode 0, 2 and 6 for 1, 2 and 3 bits, so symbol 1 gets 0, symbol 0 gets
    /// 10, and symbols 2 and 3 get 110 and 111. The array needs at least one entry because codes[0]
    /// is read.
    /// </summary>
    internal static void AssignCanonicalCodes(HuffmanCode2[] codes)
    {
        int i;
        int bits;
        int code;
        int maxBits = codes[0].c;

        for (i = 1; i < codes.Length; i++)
        {
            if (maxBits < codes[i].c)
            {
                maxBits = codes[i].c;
            }
        }

        // count the codes of every bit length
        int[] blCount = new int[maxBits + 1];
        for (i = 0; i < codes.Length; i++)
        {
            blCount[codes[i].c]++;
        }

        // smallest code of every bit length
        int[] nextCode = new int[maxBits + 1];
        code = 0;
        // Unused symbols were counted under length 0; clearing that count keeps them from
        // offsetting the first 1-bit code.
        blCount[0] = 0;
        for (bits = 1; bits <= maxBits; bits++)
        {
            // The first code of each length is one past the last code of the previous length,
            // shifted left by one bit.
            code = (code + blCount[bits - 1]) << 1;
            nextCode[bits] = code;
        }

        for (i = 0; i < codes.Length; i++)
        {
            bits = codes[i].c;
            if (bits != 0)
            {
                codes[i].b = nextCode[bits];
                nextCode[bits]++;
            }
        }
    }

    internal static NodePair2 BuildTables(HuffmanCode2[] literalCodes, HuffmanCode2[] distanceCodes)
    {
        return new NodePair2() {
            First = BuildTree(literalCodes),
            Second = BuildTree(distanceCodes)
        };
    }

    /// <summary>
    /// Collects the symbols with a nonzero length, keeping each symbol's index, then builds the
    /// tree from the root prefix, code 0 at depth 0.
    /// </summary>
    internal static TreeNode3 BuildTree(HuffmanCode2[] codes)
    {
        int i;
        int count = 0;
        SymbolEntry entry;
        SymbolEntry[] entries = new SymbolEntry[codes.Length];

        for (i = 0; i < codes.Length; i++)
        {
            if (codes[i].c > 0)
            {
                // code found, store with its symbol
                entry = default(SymbolEntry);
                entry.Code = codes[i];
                entry.Index = (ushort)i;
                entries[count++] = entry;
            }
        }

        return BuildSubtree(entries, count, 0, 0);
    }

    /// <summary>
    /// Builds the node for the prefix code of length depth. An entry whose whole code equals that
    /// prefix makes the node a leaf, setting IsRed and Code to the symbol. The other entries are
    /// split by their next bit, most significant first, with 0 going left and 1 going right.
    /// </summary>
    private static TreeNode3 BuildSubtree(SymbolEntry[] entries, int count, int code, int depth)
    {
        int i;
        int leftCount, rightCount;
        SymbolEntry entry;
        SymbolEntry[] left = new SymbolEntry[count];
        SymbolEntry[] right = new SymbolEntry[count];
        TreeNode3 node = new TreeNode3();

        node.IsRed = false;
        leftCount = rightCount = 0;
        for (i = 0; i < count; i++)
        {
            entry = entries[i];
            if (entry.Code.c == depth && entry.Code.b == code)
            {
                // leaf reached
                node.IsRed = true;
                node.Code = entry.Index;
            }
            else if (((entry.Code.b >> (entry.Code.c - depth - 1)) & 1) == 0)
            {
                // decode left
                left[leftCount++] = entry;
            }
            else
            {
                // decode right
                right[rightCount++] = entry;
            }
        }

        // Only inner nodes get children, and each side is built from the entries that share the
        // prefix extended by that bit.
        if (!node.IsRed)
        {
            if (leftCount > 0)
            {
                node.Left = BuildSubtree(left, leftCount, code << 1, depth + 1);
            }
            if (rightCount > 0)
            {
                node.Right = BuildSubtree(right, rightCount, code << 1 | 1, depth + 1);
            }
        }
        return node;
    }

    /// <summary>
    /// symbol is a length symbol from 257 to 285; for example, 265 gives base 11 with 1 extra bit.
    /// </summary>
    internal static void GetLengthInfo(int symbol, out int baseLength, out int extraBits)
    {
        baseLength = LengthBase[symbol - 257];
        extraBits = LengthExtraBits[symbol - 257];
    }

    /// <summary>
    /// Finds the largest base not above length. For 12, BinarySearch returns the complement of 9
    /// (base 13), so index is 8, giving symbol 265 and extraValue 1 with 1 bit. 258 matches exactly
    /// at index 28, giving symbol 285 with no extra bits.
    /// </summary>
    internal static void SplitLength(int length, out int symbol, out int extraValue, out int extraBits)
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
    /// Uses the same search over the distance bases. Distance 6 lies between 5 and 7, giving symbol
    /// 4 and extraValue 1 with 1 extra bit.
    /// </summary>
    internal static void SplitDistance(int distance, out int symbol, out int extraValue, out int extraBits)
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

    internal static int[] BuildLimitedLengths(int[] frequencies, int maxBits)
    {
        return LengthBuilder.ComputeLengths(frequencies, maxBits);
    }

    /// <summary>
    /// 15 is the longest code Deflate allows for literal/length and distance codes.
    /// </summary>
    internal static int[] BuildDeflateLengths(int[] frequencies)
    {
        return LengthBuilder.ComputeLengths(frequencies, 15);
    }

    /// <summary>
    /// Symbol 16 repeats the previous length 3–6 times, 17 writes 3–10 zeros and 18 writes 11–138
    /// zeros.
    /// </summary>
    internal static int GetRepeatExtraBits(int symbol)
    {
        switch (symbol) {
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
    /// In the flat result, each 16, 17 or 18 is followed by its extra value as a separate entry, so
    /// a reader needs GetRepeatExtraBits to tell them apart. Only count entries from offset are
    /// read.
    /// </summary>
    internal static int[] EncodeLengths(int[] lengths, int offset, int count)
    {
        IntList2 ret = new IntList2();
        int pos = 0;

        while (pos < count)
        {
            if (lengths[offset + pos] == 0)
            {
                // run of zeroes
                int run = 0;
                // Counts zeros from pos, capped at 138, the most a single 18 can express.
                do
                {
                    run++;
                } while ((pos + run < count) && (run < 138) && (lengths[offset + pos + run] == 0));

                // Example: 20 zeros give 18 then 9, 5 zeros give 17 then 2, and 1 or 2 zeros are
                // written as plain zeros.
                if (run < 3)
                {
                    if (run >= 1)
                    {
                        ret.Add(0);
                    }
                    if (run >= 2)
                    {
                        ret.Add(0);
                    }
                }
                else if (run < 11)
                {
                    ret.Add(17);
                    ret.Add(run - 3);
                }
                else
                {
                    ret.Add(18);
                    ret.Add(run - 11);
                }
                pos += run;
            }
            else
            {
                // A nonzero length is always written once before 16 repeats it; for example,
                // 5,5,5,5,5 gives 5, 16, 1.
                int value = lengths[offset + pos++];
                ret.Add(value);

                // repeats of the previous value
                int run = 0;
                while ((pos + run < count) && (run < 6) && (lengths[offset + pos + run] == value))
                {
                    run++;
                }
                // With fewer than 3 repeats, only the value itself is consumed, and the next pass
                // writes the next equal value again.
                if (run >= 3)
                {
                    ret.Add(16);
                    ret.Add(run - 3);
                    pos += run;
                }
            }
        }
        return ret.ToArray();
    }

    private sealed class LengthBuilder
    {
        /// <summary>
        /// Sorts a copy of frequencies ascending while order tracks each entry's original index. It
        /// drops zero frequencies, computes lengths for the rest and writes them back at their
        /// original positions, so unused symbols get 0. A single used symbol gets length 1.
        /// </summary>
        internal static int[] ComputeLengths(int[] frequencies, int maxBits)
        {
            int i;
            int firstUsed;
            int[] order = new int[frequencies.Length];
            int[] sorted = new int[frequencies.Length];
            int[] used;
            int[] lengths;
            int[] ret;

            for (i = 0; i < order.Length; i++)
            {
                order[i] = i; // store the original position of every entry
            }
            Array.Copy(frequencies, sorted, frequencies.Length);
            Array.Sort<int, int>(sorted, order);

            firstUsed = 0;
            while (firstUsed < sorted.Length && sorted[firstUsed] == 0)
            {
                firstUsed++;
            }

            used = new int[sorted.Length - firstUsed];
            Array.Copy(sorted, firstUsed, used, 0, used.Length);

            if (used.Length == 0)
            {
                lengths = new int[0];
            }
            else if (used.Length == 1)
            {
                lengths = new int[] { 1 };
            }
            else
            {
                lengths = ReorderCodeLengthTableBis(used, maxBits);
            }

            ret = new int[frequencies.Length];
            for (i = 0; i < lengths.Length; i++)
            {
                ret[order[i + firstUsed]] = lengths[i];
            }
            return ret;
        }

        /// <summary>
        /// Package-merge over ascending, nonzero frequencies. Each level merges the originals with
        /// packages, which are sums of adjacent pairs from the level below; an odd last item is
        /// dropped. Working back from the deepest level, the top level scans 2*(n-1) items. Each
        /// original symbol found adds 1 to its length, and each package expands into two items
        /// scanned at the next level down. Having maxBits levels caps every length at maxBits.
        /// </summary>
        private static int[] ReorderCodeLengthTableBis(int[] frequencies, int maxBits)
        {
            int count = frequencies.Length;
            int[][] levels = new int[maxBits][];
            int[] packages;
            int[] merged;
            int[] level;
            int[] ret;
            int c, j, k;
            int symbol, skipped, pos, active;

            levels[0] = frequencies;
            packages = new int[frequencies.Length / 2];
            for (c = 0; c < packages.Length; c++)
            {
                packages[c] = frequencies[c * 2] + frequencies[c * 2 + 1];
            }

            for (c = 1; c < maxBits; c++)
            {
                merged = ReorderCodeLengthTableRecursor(packages, frequencies);
                levels[c] = merged;
                packages = new int[merged.Length / 2];
                for (j = 0; j < packages.Length; j++)
                {
                    packages[j] = merged[j * 2] + merged[j * 2 + 1];
                }
            }

            ret = new int[count];
            active = count - 1;
            for (k = maxBits - 1; k >= 0; k--)
            {
                level = levels[k];
                symbol = 0;
                skipped = 0;
                for (pos = 0; pos < active * 2; pos++)
                {
                    // Originals are recognised by matching the next unmatched frequency, since
                    // both arrays are sorted ascending.
                    if (symbol < frequencies.Length && frequencies[symbol] == level[pos])
                    {
                        ret[symbol]++;
                        symbol++;
                    }
                    else
                    {
                        skipped++;
                    }
                }
                active = skipped;
            }
            return ret;
        }

        /// <summary>
        /// Merges two ascending arrays into one ascending array; on equal values, b's element goes
        /// first.
        /// </summary>
        private static int[] ReorderCodeLengthTableRecursor(int[] a, int[] b)
        {
            // create a new array which holds both sorted arrays merged
            int[] ret = new int[a.Length + b.Length];
            int ai, bi, retpos;

            retpos = ai = bi = 0;

            while (ai < a.Length && bi < b.Length)
            {
                if (a[ai] < b[bi])
                {
                    ret[retpos++] = a[ai++];
                }
                else
                {
                    ret[retpos++] = b[bi++];
                }
            }

            while (ai < a.Length)
            {
                ret[retpos++] = a[ai++];
            }

            while (bi < b.Length)
            {
                ret[retpos++] = b[bi++];
            }

            return ret;
        }
    }

    /// <summary>
    /// Pairs a code with its symbol index, and the ushort index limits alphabets to 65536 symbols.
    /// </summary>
    private struct SymbolEntry
    {
        internal HuffmanCode2 Code;
        internal ushort Index;
    }
}
