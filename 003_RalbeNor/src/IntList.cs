/// <summary>
/// Growable list of ints that starts with room for 16. It supports only appending, reading by index
/// and copying out the filled part. Add doubles the backing array when it is full, so the 17th add
/// grows it from 16 to 32. Two static lookups map a few fixed inputs to fixed ints and return -1
/// for any input they do not list.
/// </summary>
internal class IntList
{
    private int[] items;

    private int count;

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    public int this[int index]
    {
        get
        {
            return this.items[index];
        }
    }

    public IntList()
    {
        this.items = new int[16];
    }

    public int Add(int value)
    {
        if (this.count == this.items.Length)
        {
            var grown = new int[this.count * 2];
            System.Array.Copy(this.items, 0, grown, 0, this.count);
            this.items = grown;
        }
        this.items[this.count] = value;
        // Returns the slot the value was stored in, then advances count.
        return this.count++;
    }

    public int[] ToArray()
    {
        var result = new int[this.count];
        System.Array.Copy(this.items, 0, result, 0, this.count);
        return result;
    }

    /// <summary>
    /// Up to 53, only 50 and 53 have entries. Above 53, 57, 59 and 69 have entries, and 58 gives -1
    /// explicitly.
    /// </summary>
    internal static int ComputeMask(int value)
    {
        int key = value;
        if (key <= 53)
        {
            if (key == 50)
            {
                return -6;
            }
            if (key == 53)
            {
                return 28;
            }
            return -1;
        }
        else
        {
            switch (key - 57)
            {
                case 0:
                    return 8;
                case 1:
                    return -1;
                case 2:
                    return 14;
            }
            if (key == 69)
            {
                return -128;
            }
        }
        return -1;
    }

    /// <summary>
    /// Only the twelve listed inputs map. Since 78 maps to 0, a result of 0 is a real entry, not a
    /// miss.
    /// </summary>
    internal static int ComputeCode(int value)
    {
        switch (value)
        {
            case 67:
                return 125;
            case 70:
                return 5;
            case 71:
                return -3;
            case 73:
                return -12;
            case 74:
                return 21;
            case 75:
                return -7;
            case 76:
                return -127;
            case 77:
                return -2;
            case 78:
                return 0;
            case 80:
                return 13;
            case 83:
                return 17;
            case 89:
                return 26;
            default:
                return -1;
        }
    }
}
