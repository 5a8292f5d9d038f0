/*
 * Applies bag operations to a whole sequence: Clone returns a new list holding a DeepClone of each
 * bag in input order, and ResetStatusVariables calls each bag's own reset, which passes on to its
 * profiles.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace SiMon_Classes;

[StandardModule]
public sealed class clsUserProfileBagExtensions
{
    public static List<clsUserProfileBag> Clone(IEnumerable<clsUserProfileBag> groups)
    {
        List<clsUserProfileBag> newBags = new List<clsUserProfileBag>();

        foreach (clsUserProfileBag g in groups)
        {
            clsUserProfileBag cb = g.DeepClone();
            newBags.Add(cb);
        }

        return newBags;
    }

    public static void ResetStatusVariables(IEnumerable<clsUserProfileBag> groups)
    {
        foreach (clsUserProfileBag g in groups)
        {
            g.ResetStatusVariables();
        }
    }
}
