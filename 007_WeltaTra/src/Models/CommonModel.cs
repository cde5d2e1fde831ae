/*
 * Declares an empty model class that has no members.
 */
namespace WeltaTra.Models;

public class CommonModel
{
}
