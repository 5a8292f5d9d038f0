/*
 * Observable display state for a trigger macro. The CommunityToolkit generator turns each marked
 * field into a property that raises change notifications, and the strings start empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models
{
    public partial class TriggerMacroDisplayHelper : ItemDisplayHelper
    {
        [ObservableProperty]
        private bool _MacroExists;

        [ObservableProperty]
        private bool _IsActive;

        [ObservableProperty]
        private string _SName = string.Empty;

        [ObservableProperty]
        private string _Code = string.Empty;

        [ObservableProperty]
        private string _Explanation = string.Empty;
    }
}
