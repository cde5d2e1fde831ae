internal sealed partial class ScanTransfer
{
    public sealed partial class BlockReader
    {
        /// <summary>
        /// Decodes count code lengths using tree: symbols below 16 are literal lengths, while 16
        /// repeats the previous length and 17 and 18 leave runs of zeros, each sized by extra bits.
        /// </summary>
        private static int[] DecodeValues(BitReader reader, TreeNode4 tree, int count)
        {
            int[] values = new int[count];
            int index = 0;

            while (index < count)
            {
                int symbol = DecodeSymbol(reader, tree);

                if (symbol < 16)
                {
                    values[index] = symbol;
                }
                else if (symbol == 16)
                {
                    // Two extra bits give 3 to 6 copies, e.g. bits 2 give 5; a previous value and
                    // enough room are required.
                    int repeat = reader.ReadBits(2) + 3;
                    if (index == 0 || repeat > count - index)
                    {
                        throw new System.IO.InvalidDataException("Invalid repeat code in code length table.");
                    }
                    for (int offset = 0; offset < repeat; offset++)
                    {
                        values[index + offset] = values[index - 1];
                    }
                    index += repeat - 1;
                }
                else if (symbol == 17)
                {
                    int zeros = reader.ReadBits(3) + 3;
                    // The zeroed array needs no writes; the shared increment below completes the
                    // run.
                    index += zeros - 1;
                }
                else if (symbol == 18)
                {
                    // Seven bits give runs of 11 to 138.
                    int zeros = reader.ReadBits(7) + 11;
                    index += zeros - 1;
                }

                index++;
            }

            return values;
        }
    }
}
