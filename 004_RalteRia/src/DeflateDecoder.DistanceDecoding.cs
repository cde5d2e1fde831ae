internal sealed partial class DeflateDecoder
{
    public sealed partial class BlockReader
    {
        /// <summary>
        /// Walks the tree from node to get a symbol, then returns the symbol's base value plus its
        /// extra bits; for example, base 5 with extra value 3 gives 8.
        /// </summary>
        private static int ReadIndexedSum(BitReader reader, ScanNode node)
        {
            int symbol = Descend(reader, node);
            int baseValue = CountingSort.AltRangeStarts[symbol];
            int extraBitCount = CountingSort.AltRangeValues[symbol];
            // A count of zero or less reads no extra bits.
            if (extraBitCount <= 0)
            {
                return baseValue;
            }
            int extraValue = reader.ReadBits(extraBitCount);
            return baseValue + extraValue;
        }
    }
}
