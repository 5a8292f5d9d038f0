/*
 * Formats a bool as "1" or "0" for database strings.
 */
namespace SiMon_Classes
{
    public static class modBoolExtensions
    {
        public static string BoolToDBString(bool input)
        {
            return input ? "1" : "0";
        }
    }
}
