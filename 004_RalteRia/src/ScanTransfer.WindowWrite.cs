/*
 * Keeps the latest Size bytes of a stream in buffer as a ring, where writePosition marks the next
 * slot and BytesWritten counts every byte passed in.
 */
using System;

internal sealed partial class ScanTransfer
{
    private sealed partial class ChunkCopier
    {
        internal void CopyBytes(byte[] source, int offset, int count)
        {
            BytesWritten += count;

            // With count at least Size only the final Size bytes survive, so they fill the ring
            // from slot zero.
            if (count >= Size)
            {
                Array.Copy(source, offset + count - Size, buffer, 0, Size);
                writePosition = 0;
                return;
            }

            // A wrapping write splits in two: with Size 8, writePosition 6 and count 5, two bytes
            // end the ring, three start it, and writePosition becomes 3.
            if (writePosition + count > Size)
            {
                int firstPart = Size - writePosition;
                int secondPart = writePosition + count - Size;
                Array.Copy(source, offset, buffer, writePosition, firstPart);
                Array.Copy(source, offset + firstPart, buffer, 0, secondPart);
                writePosition = secondPart;
                return;
            }

            Array.Copy(source, offset, buffer, writePosition, count);
            writePosition += count;
            // Wrap to keep writePosition below Size.
            if (writePosition == Size)
            {
                writePosition = 0;
            }
        }
    }
}
