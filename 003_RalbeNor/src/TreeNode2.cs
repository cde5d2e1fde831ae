/// <summary>
/// Binary tree node with two children, a marked flag and a 16-bit code.
/// </summary>
internal sealed class TreeNode2 {
    internal bool IsMarked;
    internal ushort Code;
    internal TreeNode2 Left;
    internal TreeNode2 Right;
}
