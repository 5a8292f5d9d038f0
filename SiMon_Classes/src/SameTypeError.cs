/*
 * Class without state whose only member is a shared static Default instance.
 */
namespace SiMon_Classes;

public class SameTypeError
{
    public static SameTypeError Default = new SameTypeError();
}
