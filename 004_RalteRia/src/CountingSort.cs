/*
 * Declares static arrays and a dispatcher belonging to the partial class CountingSort, shared by
 * all its code rather than held per instance.
 */
#nullable enable
#pragma warning disable CS1591

internal sealed partial class CountingSort
{
  internal static IndexPair[] LeftWeights;
  internal static IndexPair[] RightWeights;
  internal static ScanDispatcher DefaultLookup;
  /// <summary>
  /// Readonly fixes these array references after type initialization, but their elements can still
  /// be changed.
  /// </summary>
  internal static readonly int[] FirstCodes;
  internal static readonly int[] RangeStarts;
  internal static readonly int[] RangeValues;
  internal static readonly int[] AltRangeStarts;
  internal static readonly int[] AltRangeValues;
}
