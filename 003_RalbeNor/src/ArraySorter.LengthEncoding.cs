internal sealed partial class ArraySorter
{
    /// <summary>
    /// Run-length encodes count entries of lengths from offset, writing symbol 16, 17 or 18
    /// followed by its extra count, as in DEFLATE code-length coding.
    /// </summary>
    internal static int[] Decompress(int[] lengths, int offset, int count)
    {
        IntList5 result = new IntList5();
        int position = 0;
        while (position < count)
        {
            if (lengths[offset + position] == 0)
            {
                // run starts at 1 because this entry is zero, and stops at 138 or at the end of
                // the range.
                int run = 0;
                do
                {
                    run++;
                }
                while (position + run < count && run < 138 && lengths[offset + position + run] == 0);

                // One or two zeros are written literally.
                if (run < 3)
                {
                    if (run >= 1)
                    {
                        result.Add(0);
                    }
                    if (run >= 2)
                    {
                        result.Add(0);
                    }
                }
                else if (run < 11)
                {
                    // Example: 5 zeros give 17, 2.
                    result.Add(17);
                    result.Add(run - 3);
                }
                else
                {
                    result.Add(18);
                    // The extra count ranges from 0 to 127.
                    result.Add(run - 11);
                }
                position += run;
            }
            else
            {
                int value = lengths[offset + position++];
                result.Add(value);
                int repeat = 0;
                while (position + repeat < count && repeat < 6 && lengths[offset + position + repeat] == value)
                {
                    repeat++;
                }
                // Fewer than 3 repeats stay in place and are emitted one by one on later passes;
                // for example, 4,4,4,4,4 gives 4, 16, 1.
                if (repeat >= 3)
                {
                    result.Add(16);
                    result.Add(repeat - 3);
                    position += repeat;
                }
            }
        }
        return result.ToArray();
    }
}
