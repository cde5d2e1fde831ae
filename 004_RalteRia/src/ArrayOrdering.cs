internal sealed partial class ArrayOrdering
{

    /// <summary>
    /// Static and writable, so all code shares this one array and may replace it.
    /// </summary>
    internal static Extent[] PrimaryRecords;

    internal static Extent[] SecondaryRecords;

    internal static NodePair ActiveContext;

    /// <summary>
    /// Readonly fixes only the reference after static initialization; its elements stay writable.
    /// </summary>
    internal static readonly int[] TableOne;

    internal static readonly int[] LengthBase;

    internal static readonly int[] LengthExtraBits;

    internal static readonly int[] StartOffsets;

    internal static readonly int[] SymbolValues;
}
