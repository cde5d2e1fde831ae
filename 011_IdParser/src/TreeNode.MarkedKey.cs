/// <summary>
/// Binary tree node with a ushort key, a mark flag and two children.
/// </summary>
internal sealed class TreeNode
{
    internal bool Marked;
    internal ushort Key;
    internal TreeNode Left;
    internal TreeNode Right;

    public TreeNode()
    {
    }
}
