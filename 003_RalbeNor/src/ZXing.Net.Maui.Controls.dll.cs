internal sealed partial class ArraySorter {
    /// <summary>
    /// Static and writable, so all code shares one table and any reassignment is seen everywhere.
    /// </summary>
    internal static Block[] FirstTable;
    internal static Block[] SecondTable;
    internal static Tracker CurrentRecord;
    /// <summary>
    /// Readonly fixes only these array references after type initialization; their elements stay
    /// writable.
    /// </summary>
    internal static readonly int[] FirstIndexes;
    internal static readonly int[] LengthBases;
    internal static readonly int[] LengthExtraBits;
    internal static readonly int[] DistanceBases;
    internal static readonly int[] DistanceExtraBits;
}
