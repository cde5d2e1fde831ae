/*
 * Declares an empty public class with no members or behavior.
 */
namespace PelneBex
{
    public class PlatformClass1
    {
    }
}
