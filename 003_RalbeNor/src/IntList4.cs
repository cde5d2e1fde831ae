/*
 * Growable int list over an array that starts at 16 slots and doubles when full, copying existing
 * items across.
 */
using System;

class IntList4
{
    int[] items;
    int count;
    public int Count => count;
    public int this[int index]=>items[index];
    public IntList4()
    {
        items=new int[16];
    }
    public int Add(int value)
    {
        if(count==items.Length)
        {
            int[] d=new int[count*2];
            Array.Copy(items,0,d,0,count);
            items=d;
        }
        items[count]=value;
        // Returns the slot just filled, then count advances.
        var e=count++;
        return e;
    }
    public int[] ToArray()
    {
        int[] f=new int[count];
        Array.Copy(items,0,f,0,count);
        return f;
    }
}
