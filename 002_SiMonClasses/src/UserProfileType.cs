using System.ComponentModel;

namespace SiMon_Classes
{
    public enum UserProfileType
    {
        [Description("Lokal")]
        Lokal,
        [Description("Online")]
        Online
    }
}
