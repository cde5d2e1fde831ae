/// <summary>
/// The bits of one Huffman code in Value, and its bit count in Length.
/// </summary>
internal struct CodeEntry
{
    internal int Value;
    internal int Length;

    internal CodeEntry(int value, int length)
    {
        this.Value = value;
        this.Length = length;
    }
}
