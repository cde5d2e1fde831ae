/// <summary>
/// Binary tree node with a leaf flag, a ushort symbol and two child links, all default-initialized.
/// </summary>
internal sealed class TreeNode4
{
   internal bool IsLeaf;
   internal ushort Symbol;
   internal TreeNode4 Left;
   internal TreeNode4 Right;
   public TreeNode4()
   {
   }
}
