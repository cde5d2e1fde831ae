/*
 * Growable int list over an array that starts at 16 slots and doubles when full; Add returns the
 * new value's index.
 */
using System;

#nullable disable
internal class IntList
{
  private int[] items;
  private int count;

  public int Count => this.count;

  public int this[int index] => this.items[index];

  public IntList() => this.items = new int[16 /*0x10*/];

  public int Add(int value)
  {
    // Once the array is full (e.g. count 16), the items move to a 32-slot array before the value
    // is stored.
    if (this.count == this.items.Length)
    {
      int[] destinationArray = new int[this.count * 2];
      Array.Copy(this.items, 0, destinationArray, 0, this.count);
      this.items = destinationArray;
    }
    this.items[this.count] = value;
    int index = this.count;
    this.count = index + 1;
    return index;
  }

  public int[] ToArray()
  {
    int[] destinationArray = new int[this.count];
    Array.Copy(this.items, 0, destinationArray, 0, this.count);
    return destinationArray;
  }
}
