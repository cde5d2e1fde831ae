/// <summary>
/// A tree node with a red flag, a 16-bit unsigned key, and left and right child links.
/// </summary>
internal sealed class TreeNode
{
    internal bool IsRed;
    internal ushort Key;
    internal TreeNode Left;
    internal TreeNode Right;
}
