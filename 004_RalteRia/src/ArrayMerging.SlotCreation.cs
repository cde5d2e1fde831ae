internal sealed partial class ArrayMerging
{
	/// <summary>
	/// Returns one slot per value, in input order; an empty input yields an empty array.
	/// </summary>
	internal static Dimensions[] CreateSlots(int[] values)
	{
		Dimensions[] array = new Dimensions[values.Length];
		for (int num = 0; num < values.Length; num++)
		{
			array[num].Height = values[num];
		}
		// Runs only after every Height has been set.
		BuildCodeTables(array);
		return array;
	}
}
