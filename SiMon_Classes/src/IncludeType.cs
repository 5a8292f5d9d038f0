/*
 * Distinguishes a regular include from a button include.
 */
namespace SiMon_Classes
{
    public enum IncludeType
    {
        RegularInclude,
        ButtonInclude
    }
}
