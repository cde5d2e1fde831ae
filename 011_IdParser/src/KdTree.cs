/// <summary>
/// Binary tree node holding a mark flag, a 16-bit code and two child links; NodePair2 holds two
/// node references.
/// </summary>
internal sealed class Node
{
    #region Fields

    internal bool IsMarked;
    /// <summary>
    /// Being a ushort, the code ranges from 0 to 65535.
    /// </summary>
    internal ushort Code;
    internal Node Left;
    internal Node Right;

    #endregion
}

internal sealed class NodePair2
{
    #region Fields

    internal Node First;
    internal Node Second;

    #endregion
}
