/*
 * A growable int list that starts with 16 slots and doubles its storage when full.
 */
using System;
using System.Runtime.CompilerServices;

internal class IntList3
{
   private int[] e;
   private int f;
   public int Count
   {
      get
      {
         return this.f;
      }
   }
   public int this[int index]
   {
      get
      {
         return this.e[index];
      }
   }
   public IntList3()
   {
      this.e = new int[16];
   }
   public int Add(int a)
   {
      if (this.f == this.e.Length)
      {
         // The list is full here, so it doubles its capacity, for example from 16 to 32, and
         // copies the existing items across.
         int[] array = new int[this.f * 2];
         System.Array.Copy((System.Array)this.e, 0, (System.Array)array, 0, this.f);
         this.e = array;
      }
      this.e[this.f] = a;
      IntList3 obj = this;
      // Returns the new item's index, so the first Add returns 0.
      int result = this.f;
      obj.f = result + 1;
      return result;
   }
   public int[] ToArray()
   {
      int[] array = new int[this.f];
      System.Array.Copy((System.Array)this.e, 0, (System.Array)array, 0, this.f);
      return array;
   }
}
