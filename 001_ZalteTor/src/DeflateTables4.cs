internal sealed partial class DeflateTables4
{
    static DeflateTables4()
    {
        // Fixed literal/length code table with 288 entries, each holding a code in a and its bit
        // length in b, filled by the loops below.
        Buckets = new Bucket[288];
        // Fixed distance codes: 32 entries, all 5 bits long.
        Slots = new Bucket[32];

        // Order in which code-length code lengths are read; index 3 is never set and stays at its
        // default 0.
        TableOne = new int[19];
        TableOne[0] = 16;
        TableOne[1] = 17;
        TableOne[2] = 18;
        TableOne[4] = 8;
        TableOne[5] = 7;
        TableOne[6] = 9;
        TableOne[7] = 6;
        TableOne[8] = 10;
        TableOne[9] = 5;
        TableOne[10] = 11;
        TableOne[11] = 4;
        TableOne[12] = 12;
        TableOne[13] = 3;
        TableOne[14] = 13;
        TableOne[15] = 2;
        TableOne[16] = 14;
        TableOne[17] = 1;
        TableOne[18] = 15;

        // Base match length for each length symbol counted from 257, so symbol 257+i starts at
        // BaseValues[i]; index 9 gives 13.
        BaseValues = new int[29];
        BaseValues[0] = 3;
        BaseValues[1] = 4;
        BaseValues[2] = 5;
        BaseValues[3] = 6;
        BaseValues[4] = 7;
        BaseValues[5] = 8;
        BaseValues[6] = 9;
        BaseValues[7] = 10;
        BaseValues[8] = 11;
        BaseValues[9] = 13;
        BaseValues[10] = 15;
        BaseValues[11] = 17;
        BaseValues[12] = 19;
        BaseValues[13] = 23;
        BaseValues[14] = 27;
        BaseValues[15] = 31;
        BaseValues[16] = 35;
        BaseValues[17] = 43;
        BaseValues[18] = 51;
        BaseValues[19] = 59;
        BaseValues[20] = 67;
        BaseValues[21] = 83;
        BaseValues[22] = 99;
        BaseValues[23] = 115;
        BaseValues[24] = 131;
        BaseValues[25] = 163;
        BaseValues[26] = 195;
        BaseValues[27] = 227;
        BaseValues[28] = 258;

        ExtraBits = new int[29];
        // Indices 0 to 7 keep 0, then one more bit every four entries: 8 to 11 get 1 and 24 to 27
        // get 5, while index 28 (length 258) stays 0.
        int lengthBits = 0;
        for (int q = 8; q < 28; q++)
        {
            if (q % 4 == 0)
            {
                lengthBits++;
            }
            ExtraBits[q] = lengthBits;
        }

        // Base distance per distance symbol; the extra bits from TableFive are added on top of it.
        Offsets = new int[30];
        Offsets[0] = 1;
        Offsets[1] = 2;
        Offsets[2] = 3;
        Offsets[3] = 4;
        Offsets[4] = 5;
        Offsets[5] = 7;
        Offsets[6] = 9;
        Offsets[7] = 13;
        Offsets[8] = 17;
        Offsets[9] = 25;
        Offsets[10] = 33;
        Offsets[11] = 49;
        Offsets[12] = 65;
        Offsets[13] = 97;
        Offsets[14] = 129;
        Offsets[15] = 193;
        Offsets[16] = 257;
        Offsets[17] = 385;
        Offsets[18] = 513;
        Offsets[19] = 769;
        Offsets[20] = 1025;
        Offsets[21] = 1537;
        Offsets[22] = 2049;
        Offsets[23] = 3073;
        Offsets[24] = 4097;
        Offsets[25] = 6145;
        Offsets[26] = 8193;
        Offsets[27] = 12289;
        Offsets[28] = 16385;
        Offsets[29] = 24577;

        TableFive = new int[30];
        // Indices 0 to 3 keep 0, then each pair adds a bit: 4 and 5 get 1, and 28 and 29 get 13.
        int distanceBits = 0;
        for (int s = 4; s < 30; s++)
        {
            if (s % 2 == 0)
            {
                distanceBits++;
            }
            TableFive[s] = distanceBits;
        }

        // 8-bit codes starting at 48, so symbol 0 gets 48 and symbol 143 gets 191.
        for (int u = 0; u <= 143; u++)
        {
            Buckets[u].a = 48 + u;
            Buckets[u].b = 8;
        }
        // 9-bit codes 400 to 511.
        for (int v = 144; v <= 255; v++)
        {
            Buckets[v].a = 400 + v - 144;
            Buckets[v].b = 9;
        }
        // 7-bit codes 0 to 23.
        for (int w = 256; w <= 279; w++)
        {
            Buckets[w].a = w - 256;
            Buckets[w].b = 7;
        }
        // 8-bit codes 192 to 199, which follow on from 191 above.
        for (int x = 280; x <= 287; x++)
        {
            Buckets[x].a = 192 + x - 280;
            Buckets[x].b = 8;
        }
        for (int y = 0; y <= 31; y++)
        {
            Slots[y].a = y;
            Slots[y].b = 5;
        }

        // Runs last because it reads both tables after they are filled.
        Default = BuildPair(Buckets, Slots);
    }
}
