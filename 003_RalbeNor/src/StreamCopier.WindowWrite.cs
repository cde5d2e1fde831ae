/*
 * Keeps the latest bytes of the stream in a circular window of blockSize bytes; bufferPosition
 * marks where the next byte goes, and totalBytes counts every byte written.
 */
using System;

internal sealed partial class StreamCopier
{
    private sealed partial class SlidingWindow
    {
        internal void Write(byte[] buffer, int offset, int count)
        {
            totalBytes += count;

            // A write of at least one block replaces the whole window with its last blockSize
            // bytes, stored from index 0.
            if (count >= blockSize)
            {
                Array.Copy(buffer, offset + count - blockSize, window, 0, blockSize);
                bufferPosition = 0;
                return;
            }

            // A write that wraps is split, e.g. with blockSize 8, position 6 and count 5, two
            // bytes fill the tail, three go to the front, and the position becomes 3.
            if (bufferPosition + count > blockSize)
            {
                int firstPart = blockSize - bufferPosition;
                int secondPart = bufferPosition + count - blockSize;
                Array.Copy(buffer, offset, window, bufferPosition, firstPart);
                Array.Copy(buffer, offset + firstPart, window, 0, secondPart);
                bufferPosition = secondPart;
                return;
            }

            Array.Copy(buffer, offset, window, bufferPosition, count);
            bufferPosition += count;
            // Filling the window exactly wraps the position back to 0.
            if (bufferPosition == blockSize)
            {
                bufferPosition = 0;
            }
        }
    }
}
