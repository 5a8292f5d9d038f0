/*
 * Keeps the basic dialog service given at construction and exposes it read-only through
 * DialogService, so a view bound to this view model can reach dialogs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.ViewModels
{
    public partial class MacroEditorControlViewModel : ObservableObject
    {
        private readonly IBasicDialogService _DialogService;
        public MacroEditorControlViewModel(IBasicDialogService dialogService)
        {
            _DialogService = dialogService;
        }
        public IBasicDialogService DialogService => _DialogService;
    }
}
