internal sealed partial class StreamCopier
{
    public sealed partial class Accumulator
    {
        /// <summary>
        /// Reads a symbol by walking the tree, looks up its base distance and extra-bit count, then
        /// adds any extra bits read next from the same reader.
        /// </summary>
        private static int DecodeDistance(BitReader reader, ChainNode tree)
        {
            int code = Descend(reader, tree);
            int distance = ArraySorter.DistanceBases[code];
            int extraBits = ArraySorter.DistanceExtraBits[code];
            // When there are no extra bits, the base is returned without consuming stream bits.
            if (extraBits <= 0)
            {
                return distance;
            }
            int extra = reader.ReadBits(extraBits);
            return distance + extra;
        }
    }
}
