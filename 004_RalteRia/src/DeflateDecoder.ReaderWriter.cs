/*
 * Supplies bit-level input and a fixed-size circular output window for the decoder. BitReader
 * pulls bytes from the stream least significant bit first into a 32-bit buffer and hands out bit
 * fields. It can also drop to a byte boundary for raw byte reads, and TotalBits counts every bit
 * consumed. ChunkWriter keeps only the most recent bytes written, wrapping at the window size,
 * while TotalWritten counts every byte passed in.
 */
using System;
using System.IO;

internal sealed partial class DeflateDecoder
{
    private sealed class BitReader
    {
        private uint bitBuffer;
        private int bitCount, bitOffset;
        private Stream input;
        internal long TotalBits;

        /* Input stream */
        internal BitReader(Stream inStream)
        {
            this.input = inStream;
        }

        internal int ReadBits(int n)
        {
            TotalBits += n;
            // Example: with 3 bits unread (bitCount 8, bitOffset 5), n = 6 loads one byte, giving
            // bitCount 16; afterwards bitOffset 11 is compacted to bitCount 5 and bitOffset 0.
            for (int extra = n - (bitCount - bitOffset); extra > 0; extra -= 8)
            {
                // Each new byte is placed above the unread bits; the checked cast throws
                // OverflowException when ReadByte returns -1 at end of stream.
                bitBuffer |= checked((uint)input.ReadByte()) << bitCount;
                bitCount += 8;
            }

            var val = (int)(bitBuffer >> bitOffset) & ((1 << n) - 1);
            bitOffset += n;

            if (bitCount == bitOffset)
            {
                bitCount = bitOffset = 0;
                bitBuffer = 0;
            }
            else {
                // Shifting out the consumed bits keeps bitOffset below 8, so the buffer has room
                // for the next bytes.
                if (bitOffset >= 8) {
                    bitBuffer >>= bitOffset;
                    bitCount -= bitOffset;
                    bitOffset = 0;
                }
            }
            return val;
        }

        internal void AlignToByte()
        {
            // Any buffered unread bits are discarded but still counted as consumed.
            if (bitCount != bitOffset)
                TotalBits += bitCount - bitOffset;

            bitCount = 0; bitOffset = 0;
            bitBuffer = 0;
        }

        internal void ReadBytes(byte[] buff, int pos, int n)
        {
            // Stream.Read may return fewer than n bytes, so it is repeated until n bytes arrive,
            // and only the bytes actually read are counted.
            while (n > 0)
            {
                var nRead = input.Read(buff, pos, n);
                if (nRead <= 0)
                    throw new System.IO.EndOfStreamException();
                TotalBits += (nRead * 8);
                pos += nRead;
                n -= nRead;
            }
        }
    }

    private sealed partial class ChunkWriter
    {
        byte [] window;
        int writePos;

        internal int ReadPosition;
        internal long TotalWritten;

        internal ChunkWriter(int size)
        {
            this.ReadPosition = size;
            window = new byte[size];
        }

        internal void Put(byte val)
        {
            window[writePos++] = val;
            if (writePos >= ReadPosition)
                writePos = 0;

            TotalWritten++;
        }

        internal void Write(byte[] buff, int pos, int n)
        {
            TotalWritten += n;
            // Only the last window-size bytes can survive, so they fill the window from index 0.
            if (n >= ReadPosition)
            {
                Array.Copy(buff, pos + n - ReadPosition, window, 0, ReadPosition);
                writePos = 0;
                return;
            }
            // Example: with size 8, writePos 6 and n 5, 2 bytes go to the end and 3 to the start,
            // leaving writePos at 3.
            if (writePos + n > ReadPosition)
            {
                var toCopy = ReadPosition - writePos;
                var rest = writePos + n - ReadPosition;
                Array.Copy(buff, pos, window, writePos, toCopy);
                Array.Copy(buff, pos + toCopy, window, 0, rest);
                writePos = rest;
                return;
            }
            Array.Copy(buff, pos, window, writePos, n);
            writePos += n;
            if (writePos == ReadPosition)
                writePos = 0;
        }
    }
}
