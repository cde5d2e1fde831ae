/*
 * Declares an empty public class with only a parameterless constructor.
 */
namespace ZenmeRen;

public class PlatformClass1
{
	public PlatformClass1()
	{
	}
}
