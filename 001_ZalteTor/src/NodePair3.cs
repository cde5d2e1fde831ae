/// <summary>
/// Holds two TreeNode4 references as a pair; both start null.
/// </summary>
internal sealed class NodePair3
{
   internal TreeNode4 First;
   internal TreeNode4 Second;
   public NodePair3()
   {
   }
}
