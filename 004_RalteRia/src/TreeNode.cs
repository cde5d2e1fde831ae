/// <summary>
/// Node with a red flag, an unsigned 16-bit rank, and two child links.
/// </summary>
internal sealed class TreeNode
{
    internal bool IsRed;

    internal ushort Rank;

    internal TreeNode Left;

    internal TreeNode Right;
}
