using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Enums;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.ViewModels.Flyouts;

/// <summary>
/// Settings flyout page shown when a model template has reached its limit: it lists the pages that
/// use the template with their counts, and opens the selected page.
/// </summary>
public partial class ItemLimitFlyoutViewModel : MenuFlyoutViewModel
{
    public ItemLimitFlyoutViewModel(IMessenger messenger) : base(messenger)
    {
    }

    public override string FlyoutHeader => "Item limits";

    public override DialogIconKind FlyoutHeaderIcon => DialogIconKind.Information;

    [ObservableProperty]
    public partial MacroLimitData? LimitData { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<KeyValuePair<EditorPageWrapper, int>> PagesAndCounts { get; set; } = [];

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(OpenSelectedPageCommand))]
    public partial KeyValuePair<EditorPageWrapper, int>? SelectedPage { get; set; }

    /// <summary>
    /// Anything other than a <see cref="MacroLimitData"/> is rejected with false.
    /// </summary>
    public override Task<bool> InitialiseFlyoutData(object? data = null)
    {
        if (data is not MacroLimitData limitData) return Task.FromResult(false);

        LimitData = limitData;
        PagesAndCounts = new(limitData.PagesAndCounts);
        SelectedPage = null;

        return Task.FromResult(true);
    }

    private bool CanOpenSelectedPage() => SelectedPage is not null;

    [RelayCommand(CanExecute = nameof(CanOpenSelectedPage))]
    private void OpenSelectedPage()
    {
        if (SelectedPage is not { } selected) return;

        Messenger.Send(new OpenWorkspaceForEditorPageMessage(selected.Key, WorkspaceManager));
    }
}
