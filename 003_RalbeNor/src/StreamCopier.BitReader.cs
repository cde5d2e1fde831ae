/*
 * Accumulator maps integer codes to fixed integer values. BitReader pulls bits
 * least-significant-first from a stream and tracks the total bits consumed in bitsRead.
 * SlidingWindow stores written bytes in a fixed ring buffer while counting every byte ever
 * written.
 */
using System.IO;

internal sealed partial class StreamCopier
{
    public sealed partial class Accumulator
    {
        /// <summary>
        /// Codes not listed return -1; a few listed codes also map to -1 or to other negative
        /// values.
        /// </summary>
        internal static int MapCodeLength(int code)
        {
            switch (code)
            {
                case 27: return -5;
                case 28: return 59;
                case 31: return 53;
                case 34: return 5;
                case 38: return 54;
                case 39: return -1;
                case 40: return 24;
                case 42: return 63;
                case 43: return 25;
                case 45: return 23;
                case 46: return -14;
                case 47: return 57;
                case 49: return -25;
                case 58: return -2;
                default: return -1;
            }
        }

        internal static int MapDistanceSymbol(int code)
        {
            switch (code)
            {
                case 81: return -31;
                case 82: return -28;
                case 87: return 49;
                case 88: return 27;
                case 90: return -55;
                case 95: return 7;
                case 97: return 48;
                default: return -1;
            }
        }

        internal static int MapLiteralSymbol(int code)
        {
            switch (code)
            {
                case 111: return -30;
                case 113: return -26;
                case 115: return 25;
                case 116: return 19;
                case 117: return 18;
                case 120: return 246;
                case 122: return 255;
                case 124: return -29;
                case 125: return 250;
                case 126: return 252;
                default: return -1;
            }
        }
    }

    private sealed class BitReader
    {
        /// <summary>
        /// Bits below bitOffset are already consumed; bits from bitOffset up to bitCount are
        /// buffered but unread.
        /// </summary>
        private uint bitBuffer;
        private int bitOffset;
        private int bitCount;
        private Stream input;
        internal long bitsRead;

        internal BitReader(Stream input)
        {
            this.input = input;
        }

        internal int ReadBits(int count)
        {
            bitsRead += count;
            // Each pass appends one byte above the existing bits. For example, with 5 unread bits,
            // a 7-bit read needs 2 more bits, so one byte is added. At end of stream, ReadByte
            // returns -1, and the checked cast throws OverflowException.
            for (int missing = count - (bitCount - bitOffset); missing > 0; missing -= 8)
            {
                bitBuffer |= checked((uint)input.ReadByte()) << bitCount;
                bitCount += 8;
            }
            int result = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
            bitOffset += count;
            if (bitCount == bitOffset)
            {
                bitCount = bitOffset = 0;
                bitBuffer = 0u;
                return result;
            }
            // Once a whole byte has been consumed, the buffer is shifted down so offsets stay
            // small. For example, offset 10 and count 16 become offset 0 and count 6.
            if (bitOffset >= 8)
            {
                bitBuffer >>= bitOffset;
                bitCount -= bitOffset;
                bitOffset = 0;
            }
            return result;
        }

        internal void AlignToByte()
        {
            // Only fewer than 8 bits can be left over here. They are dropped but still added to
            // bitsRead so it matches the stream position.
            if (bitCount != bitOffset)
            {
                bitsRead += bitCount - bitOffset;
            }
            bitCount = bitOffset = 0;
            bitBuffer = 0u;
        }

        internal void ReadBytes(byte[] buffer, int offset, int count)
        {
            // This reads straight from the stream and ignores buffered bits, so callers align
            // first. bitsRead grows by the bytes actually read, which can be fewer than count.
            int read = input.Read(buffer, offset, count);
            bitsRead += read << 3;
        }
    }

    private sealed partial class SlidingWindow
    {
        private byte[] window;
        private int bufferPosition;
        internal int blockSize;
        internal long totalBytes;

        internal SlidingWindow(int size)
        {
            blockSize = size;
            window = new byte[size];
        }

        internal void WriteByte(byte value)
        {
            window[bufferPosition++] = value;
            // The write position wraps to zero, while totalBytes keeps growing. For example, with
            // size 4, after five writes the position is 1 and totalBytes is 5.
            if (bufferPosition >= blockSize)
            {
                bufferPosition = 0;
            }
            totalBytes++;
        }
    }
}
