/*
 * Merges two ascending int arrays into one ascending array of their combined length, and declares
 * a struct that pairs a Bucket with a ushort position.
 */
using System.Runtime.CompilerServices;

internal sealed partial class DeflateTables4
{
   private sealed partial class LevelWorker
   {
      private static int[] Merge(int[] a, int[] b)
      {
         int[] merged = new int[a.Length + b.Length];
         int indexA = 0;
         int indexB = 0;
         int target = 0;
         while (indexA < a.Length && indexB < b.Length)
         {
            // On equal values the element from b is taken first.
            if (a[indexA] >= b[indexB])
               merged[target++] = b[indexB++];
            else
               merged[target++] = a[indexA++];
         }
         // At most one of these tail loops copies anything, because the first loop stops as soon
         // as either input runs out.
         while (indexA < a.Length)
            merged[target++] = a[indexA++];
         while (indexB < b.Length)
            merged[target++] = b[indexB++];
         return merged;
      }
      public LevelWorker()
      {
      }
   }

   private struct SlotRef
   {
      internal Bucket Handle;
      internal ushort Position;
   }
}
