/// <summary>
/// Holds two TreeNode references, Root and Sentinel, with no behaviour of its own.
/// </summary>
internal sealed class RedBlackTree
{
    internal TreeNode Root;
    internal TreeNode Sentinel;
}
