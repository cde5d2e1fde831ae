/*
 * Declares PlatformClass1, an empty class with only a parameterless constructor.
 */
namespace NorroBex
{
    public class PlatformClass1
    {
		public PlatformClass1()
		{
		}
	}
}
