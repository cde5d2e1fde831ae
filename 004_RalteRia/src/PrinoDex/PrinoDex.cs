/*
 * Declares plain data holders without behavior: SIValue has one public field per value kind, and
 * SIList groups three SIValue instances with a count.
 */
namespace PrinoDex
{
public class SIValue
{
	public int iVal;
	public float fVal;
	public int bVal;
	public string strVal;
	public int[] piVal;
	public short[] psVal;
	public sbyte[] pcVal;
	public uint[] puiVal;
	public ushort[] pusVal;
	public byte[] pucVal;
	public string[] pstrVal;
	public bool[] pbVal;
	public float[] pfVal;
}
public class SIList
{
	public int numItems;

	/// <summary>
	/// Each SIList creates its own three SIValue objects, so these fields start non-null.
	/// </summary>
	public SIValue current = new SIValue();
	public SIValue DefaultValue = new SIValue();
	public SIValue items = new SIValue();
}
}
