/*
 * Change-notifying settings for a variant: an input count that starts at 0 and an identifier
 * string that starts empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using TorleLor.Client.Library.Models;

namespace TorleLor.Editor.Models
{
    public partial class VariantSettings : ObservableObject
    {
        [ObservableProperty]
        public partial int NumberOfInputs { get; set; } = 0;

        [ObservableProperty]
        public partial string IdentifierString { get; set; } = "";

        public VariantSettings()
        { }
    }
}
