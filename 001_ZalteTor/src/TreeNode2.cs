/*
 * Binary tree node carrying a flag, a 16-bit weight and two child links.
 */
#nullable disable
internal sealed class TreeNode2
{
  internal bool Marked;
  internal ushort Weight;
  internal TreeNode2 Left;
  internal TreeNode2 Right;
}
