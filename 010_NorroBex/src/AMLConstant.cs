/*
 * Declares an empty AMLConstant class with no members.
 */
namespace NorroBex
{
    public class AMLConstant
    {

    }
}
