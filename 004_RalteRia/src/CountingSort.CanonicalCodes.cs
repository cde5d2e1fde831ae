internal sealed partial class CountingSort
{
    /// <summary>
    /// Gives each entry a canonical prefix code in First from the code length in Second; pairs must
    /// be non-empty and lengths non-negative.
    /// </summary>
    internal static void Sort(IndexPair[] pairs)
    {
        int maxLength = pairs[0].Second;
        for (int i = 1; i < pairs.Length; i++)
        {
            if (maxLength < pairs[i].Second)
            {
                maxLength = pairs[i].Second;
            }
        }

        int[] counts = new int[maxLength + 1];
        for (int i = 0; i < pairs.Length; i++)
        {
            counts[pairs[i].Second]++;
        }

        int[] nextCodes = new int[maxLength + 1];
        int code = 0;
        // Zero-length entries get no code, so they must not shift the first codes.
        counts[0] = 0;
        for (int length = 1; length <= maxLength; length++)
        {
            // For lengths {2,1,3,3}, the first codes are 0, 2 and 6 for lengths 1, 2 and 3.
            code = (code + counts[length - 1]) << 1;
            nextCodes[length] = code;
        }

        // Entries of equal length take consecutive codes in array order.
        for (int i = 0; i < pairs.Length; i++)
        {
            int length = pairs[i].Second;
            if (length != 0)
            {
                pairs[i].First = nextCodes[length];
                nextCodes[length]++;
            }
        }
    }
}
