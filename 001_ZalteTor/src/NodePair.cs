/*
 * Holds two TreeNode2 references as a pair, with no logic of its own.
 */
#nullable disable
internal sealed class NodePair
{
  internal TreeNode2 First;
  internal TreeNode2 Second;
}
