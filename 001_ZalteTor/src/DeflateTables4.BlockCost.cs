internal sealed partial class DeflateTables4 {
    internal static Bucket[] Buckets;
    internal static Bucket[] Slots;

    /// <summary>
    /// Only a's length bounds the loop, so a shorter b throws IndexOutOfRangeException.
    /// </summary>
    internal static int DotProduct(int[] a, int[] b) {
        int q = 0;
        for (int r = 0; r < a.Length; r++) {
            q += a[r] * b[r];
        }
        return q;
    }

    /// <summary>
    /// Sums a[r]*Buckets[r].b plus b[s]*Slots[s].b; both static arrays must be assigned and cover
    /// the input lengths first.
    /// </summary>
    internal static int BlockCodec(int[] a, int[] b) {
        int q = 0;
        for (int r = 0; r < a.Length; r++) {
            q += a[r] * Buckets[r].b;
        }
        for (int s = 0; s < b.Length; s++) {
            q += b[s] * Slots[s].b;
        }
        return q;
    }
}
