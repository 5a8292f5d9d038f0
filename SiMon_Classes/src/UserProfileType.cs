/*
 * Defines four enum values, each with a Description attribute whose text matches its member name.
 */
using System.ComponentModel;

namespace SiMon_Classes
{
    public enum UserProfileType
    {
        [Description("Lokal")]
        Lokal,
        [Description("Online")]
        Online,
        [Description("Monitoring")]
        Monitoring,
        [Description("Administration")]
        Administration
    }
}
