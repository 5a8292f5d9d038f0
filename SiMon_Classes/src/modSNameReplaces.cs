/*
 * Replaces every dot in a string with an underscore, e.g. "a.b.c" becomes "a_b_c".
 */
namespace SiMon_Classes;

public static class modSNameReplaces
{
    public static string ReplaceDotWithUnderscore(string input) => input.Replace(".", "_");
}
