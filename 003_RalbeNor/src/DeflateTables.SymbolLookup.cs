/*
 * Maps deflate lengths and distances to and from their symbol, offset and extra-bit count using
 * parallel sorted base tables.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

internal sealed partial class DeflateTables
{
    internal static readonly int[] LengthBase;
    internal static readonly int[] LengthExtraBits;


    internal static readonly int[] CodeTable;
    internal static readonly int[] DistanceExtraBits;

    /// <summary>
    /// Length symbols start at 257, so subtracting 257 indexes both parallel tables.
    /// </summary>
    internal static void GetLengthBase(int a, out int b, out int c)
    {
        b = LengthBase[a - 257];
        c = LengthExtraBits[a - 257];
    }

    internal static void DecodeLength(int a, out int b, out int c, out int d)
    {
        int i2 = Array.BinarySearch(LengthBase, a);

        if (i2 < 0)
        {
            // A miss gives the complement of the insertion point, and one less is the last base
            // not above the value.
            i2 = ~i2 - 1;
        }
        b = i2 + 257;
        c = a - LengthBase[i2];
        d = LengthExtraBits[i2];
    }

    internal static void DecodeDistance(int a, out int b, out int c, out int d)
    {
        // This uses the same search as the lengths, but distance codes start at zero, so the index
        // is the code.
        int i2 = Array.BinarySearch(CodeTable, a);

        if (i2 < 0)
        {
            i2 = ~i2 - 1;
        }
        b = i2;
        c = a - CodeTable[i2];
        d = DistanceExtraBits[i2];
    }

    internal static int[] BuildCodeTable(int[] a, int b)
    {
        return DeflateTables.HuffmanTreeBuilder.PermuteByRank(a, b);
    }

    internal static int[] BuildCodeTableMax15(int[] a)
    {
        return DeflateTables.HuffmanTreeBuilder.PermuteByRank(a, 15);
    }

    /// <summary>
    /// Code-length symbols 16, 17 and 18 carry 2, 3 and 7 extra bits, and all others carry none.
    /// </summary>
    internal static int CodeLengthExtraBits(int a)
    {
        switch (a)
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
}
