/*
 * Lists relative starting points, each with a German Description label.
 */
using System.ComponentModel;

namespace SiMon_Classes
{
    public enum RelativeStartingTime
    {
        [Description("Heute")]
        Today,
        [Description("Jetzt")]
        Now
    }
}
