/*
 * Copies a back-referenced run of bytes out of a circular window, splitting the copy when it
 * crosses the buffer's end.
 */
using System;
using System.IO;

internal sealed partial class StreamCopier
{
    private sealed partial class SlidingWindow
    {
        internal byte[] ExtractBytes(int distance, int length)
        {
            // Both values are limited to the window size, so a malformed reference fails here
            // rather than indexing outside the window.
            if (distance < 0 || distance > blockSize || length < 0 || length > blockSize)
            {
                throw new InvalidDataException("Back-reference distance or length is outside the window.");
            }

            byte[] result = new byte[length];

            if (bufferPosition >= distance)
            {
                Array.Copy(window, bufferPosition - distance, result, 0, length);
                return result;
            }

            // Counts how many requested bytes sit before the wrap point, at the window's tail.
            int wrapped = distance - bufferPosition;
            if (wrapped >= length)
            {
                Array.Copy(window, blockSize - wrapped, result, 0, length);
                return result;
            }

            // With blockSize 8, bufferPosition 2, distance 5, length 4: wrapped is 3, so
            // window[5..7] is copied, then window[0].
            Array.Copy(window, blockSize - wrapped, result, 0, wrapped);
            Array.Copy(window, 0, result, wrapped, length - wrapped);
            return result;
        }
    }
}
