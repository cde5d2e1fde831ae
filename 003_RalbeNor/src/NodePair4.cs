/// <summary>
/// Pairs two Node references, a head and a tail.
/// </summary>
sealed class NodePair4
{
    internal Node Head;
    internal Node Tail;
}
