/// <summary>
/// Binary tree node with two child links, a leaf flag and a 16-bit symbol.
/// </summary>
internal sealed class TreeNode
{
  internal bool IsLeaf;
  internal ushort Symbol;
  internal TreeNode Left;
  internal TreeNode Right;
}
