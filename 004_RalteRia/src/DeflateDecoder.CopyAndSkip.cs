/*
 * Decodes tree-coded symbols and extra bits, copies repeated history bytes into output, and
 * discards output through ReadBytes.
 */
using System;

internal sealed partial class DeflateDecoder
{
    public sealed partial class BlockReader
    {
        private void ReadInto(
            byte[] buffer,
            ref int offset,
            ref int count
        )
        {
            // Bounded by both pending bytes and caller room; both shrink before copying.
            int length = Math.Min(pendingBits, count);
            byte[] chunk = matchTable.CodeMath(blockSize, Math.Min(length, blockSize));
            pendingBits -= length;
            count -= length;

            // Length 5 with a 2-byte chunk copies 2, 2, then 1; each copy also goes into
            // matchTable.
            while (length > chunk.Length)
            {
                Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                offset += chunk.Length;
                length -= chunk.Length;
                matchTable.Write(chunk, 0, chunk.Length);
            }

            Array.Copy(chunk, 0, buffer, offset, length);
            offset += length;
            matchTable.Write(chunk, 0, length);
        }

        private static int Descend(BitReader input, ScanNode p)
        {
            // Bit 1 goes right, 0 left, until a flagged node.
            while (!p.IsFlagged)
            {
                p = ((input.ReadBits(1) > 0) ? p.Right : p.Left);
            }

            return p.Code;
        }

        private static int ReadExtra(BitReader input, int index)
        {
            CountingSort.GetEntryByIndex(index, out var baseValue, out var extraBits);
            // Zero extra bits returns the base value alone.
            if (extraBits > 0)
            {
                return baseValue + input.ReadBits(extraBits);
            }

            return baseValue;
        }

        public bool Skip(int n)
        {
            byte[] sink = new byte[1024];

            while (n > 0)
            {
                int read = ReadBytes(sink, 0, Math.Min(1024, n));

                // Running out early leaves n positive, so Skip returns false.
                if (read <= 0)
                    break;

                n -= read;
            }

            return n <= 0;
        }

        public void Drain()
        {
            byte[] sink = new byte[1024];
            // Discards until ReadBytes returns zero or less.
            while(ReadBytes(sink, 0, 1024) > 0) { }
        }
    }
}
