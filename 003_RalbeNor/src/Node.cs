/// <summary>
/// Doubly linked node carrying a mark flag and a ushort rank.
/// </summary>
sealed class Node
{
    internal bool IsMarked;
    internal ushort Rank;
    internal Node Next;
    internal Node Previous;
}
