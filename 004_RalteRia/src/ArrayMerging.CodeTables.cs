/*
 * Assigns canonical prefix codes: each entry's Height is its code length, and each entry with
 * nonzero length gets, in Width, the next consecutive code for that length, in array order.
 */
#pragma warning disable 1591

internal sealed partial class ArrayMerging
{
    internal static void BuildCodeTables(Dimensions[] entries)
    {
        var num = entries[0].Height;
        for (var j = 1; j < entries.Length; j++)
        {
            if (entries[j].Height > num)
            {
                num = entries[j].Height;
            }
        }

        var counts = new int[num + 1];
        for (var j = 0; j < entries.Length; j++)
        {
            counts[entries[j].Height]++;
        }

        var nextCode = new int[num + 1];
        var code = 0;
        // Zero-length entries get no code, so they must not shift the starting codes.
        counts[0] = 0;
        for (var j = 1; j <= num; j++)
        {
            // A length's first code is the previous length's first code plus that length's count,
            // doubled; with counts[1]=1 and counts[2]=2, codes start at 0 and 2.
            code = (code + counts[j - 1]) << 1;
            nextCode[j] = code;
        }

        for (var j = 0; j < entries.Length; j++)
        {
            var length = entries[j].Height;
            if (length != 0)
            {
                entries[j].Width = nextCode[length];
                nextCode[length]++;
            }
        }
    }
}

#pragma warning restore 1591
