/// <summary>
/// Maps a fixed set of integer keys to constant integer results through one stateless static switch
/// lookup.
/// </summary>
internal sealed class ValueSelector
{
    internal static int SelectValue(int key)
    {
        switch (key)
        {
            case 121:
                return 28;
            case 117:
                return -26;
            case 125:
                return 244;
            case 124:
                return 31;
            case 119:
                return -10;
            case 123:
                return 18;
            case 118:
                return -244;
            case 133:
                return 242;
            case 130:
                return 253;
            case 120:
                return -254;
            case 122:
                return 249;
            // No listed case returns -1, so -1 marks only a key outside the eleven cases.
            default:
                return -1;
        }
    }
}
