internal sealed partial class DeflateTables4 {
    /// <summary>
    /// Stores each code length in b and then fills in each record's canonical code in place.
    /// </summary>
    internal static Bucket[] CreateRecords(int[] lengths) {
        Bucket[] records = new Bucket[lengths.Length];
        for (int i = 0; i < lengths.Length; i++) {
            records[i].b = lengths[i];
        }

        SortByKey(records);
        return records;
    }

    internal static void SortByKey(Bucket[] records) {
        // The array must not be empty; the largest length sets the size of the count and start
        // tables.
        int maxLength = records[0].b;
        for (int i = 1; i < records.Length; i++) {
            if (maxLength >= records[i].b) continue;
            maxLength = records[i].b;
        }

        int[] counts = new int[maxLength + 1];
        for (int i = 0; i < records.Length; i++) {
            counts[records[i].b]++;
        }

        int[] nextCodes = new int[maxLength + 1];
        int code = 0;
        // Zero-length entries get no code, so they must not push the starting codes forward.
        counts[0] = 0;
        for (int bits = 1; bits <= maxLength; bits++) {
            // Each length starts where the previous length's codes end, doubled; lengths {2,1,3,3}
            // give starts 0, 2 and 6 for lengths 1, 2 and 3.
            code = (code + counts[bits - 1]) << 1;
            nextCodes[bits] = code;
        }

        for (int i = 0; i < records.Length; i++) {
            int length = records[i].b;
            if (length != 0) {
                // Codes of the same length rise in array order, so the example gets codes 2, 0, 6
                // and 7.
                records[i].a = nextCodes[length];
                nextCodes[length]++;
            }
        }
    }

    internal static NodePair3 BuildPair(Bucket[] first, Bucket[] second) {
        return new NodePair3 { First = BuildTable(first), Second = BuildTable(second) };
    }
}
