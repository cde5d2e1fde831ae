/*
 * Declares an empty public class that has no fields or methods.
 */
namespace ZalteTor;
public class PlatformClass1
{
}
