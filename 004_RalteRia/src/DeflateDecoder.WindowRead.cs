internal sealed partial class DeflateDecoder
{
    private sealed partial class ChunkWriter
    {
        /// <summary>
        /// Returns length bytes starting distance bytes behind writePos in the circular window,
        /// splitting the read where it wraps.
        /// </summary>
        internal byte[] CodeMath(int distance, int length)
        {
            byte[] result = new byte[length];
            if (writePos >= distance)
            {
                System.Array.Copy(window, writePos - distance, result, 0, length);
            }
            else
            {
                // tail counts bytes before the wrap; e.g. writePos 3, distance 5 gives tail 2, so
                // length 4 reads two bytes ending at ReadPosition, then two from index 0.
                int tail = distance - writePos;
                if (tail < length)
                {
                    System.Array.Copy(window, ReadPosition - tail, result, 0, tail);
                    System.Array.Copy(window, 0, result, tail, length - tail);
                }
                else
                {
                    // The whole run lies before the wrap.
                    System.Array.Copy(window, ReadPosition - tail, result, 0, length);
                }
            }
            return result;
        }
    }
}
