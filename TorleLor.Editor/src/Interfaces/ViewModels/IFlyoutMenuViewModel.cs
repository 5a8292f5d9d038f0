/*
 * Declares a flyout host: its open state, the optional current flyout with its header text and
 * icon, and an async close command.
 */
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Enums;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IFlyoutMenuViewModel
{
    bool IsFlyoutOpen { get; set; }
    IFlyoutViewModel? CurrentFlyout { get; set; }
    DialogIconKind CurrentFlyoutHeaderIcon { get; set; }
    string CurrentFlyoutHeader { get; set; }
    IAsyncRelayCommand CloseFlyoutCommand { get; }
}
