/// <summary>
/// Holds two tree node references, First and Second, as one object.
/// </summary>
internal sealed class NodePair2 {
    internal TreeNode2 First;
    internal TreeNode2 Second;
}
