/*
 * Growable int list: Add appends a value and returns its index, doubling the backing array when
 * full, and ToArray copies out exactly Count values.
 */
using System;

internal class CodeResolver
{
  private int[] items;
  private int count;

  public int Count => this.count;

  /// <summary>
  /// Bounds come from the backing array, not Count, so indexes from Count up to capacity return 0.
  /// </summary>
  public int this[int index] => this.items[index];

  public CodeResolver() => this.items = new int[16];

  public int Add(int value)
  {
    int index;
    if (this.count == this.items.Length)
    {
      // Capacity starts at 16, so doubling never produces zero.
      int[] numArray = new int[this.count * 2];
      Array.Copy((Array) this.items, 0, (Array) numArray, 0, this.count);
      this.items = numArray;
    }
    this.items[this.count] = value;
    CodeResolver resolver = this;
    index = this.count;
    resolver.count = index + 1;
    return index;
  }

  public int[] ToArray()
  {
    int[] numArray = new int[this.count];
    Array.Copy((Array) this.items, 0, (Array) numArray, 0, this.count);
    return numArray;
  }
}
