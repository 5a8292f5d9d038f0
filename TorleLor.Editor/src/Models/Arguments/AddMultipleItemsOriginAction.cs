/*
 * Lists the reasons several items are added at once. Each value carries a Description attribute
 * with readable text, and Unknown is zero, the default value.
 */
using System.ComponentModel;

namespace TorleLor.Editor.Models.Arguments
{
    public enum AddMultipleItemsOriginAction
    {
        [Description("Unknown origin")]
        Unknown = 0,
        [Description("Cut and paste")]
        CutAndPaste = 1,
        [Description("Copy and paste")]
        CopyAndPaste = 2,
        [Description("Restoring previous action")]
        Restore = 3,
        [Description("Initialisation")] 
        Initialisation = 4
    }
}
