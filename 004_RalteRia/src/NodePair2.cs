/// <summary>
/// Holds two tree node references together, with no behavior of its own.
/// </summary>
internal sealed class NodePair2
{
    internal TreeNode First;

    internal TreeNode Second;
}
