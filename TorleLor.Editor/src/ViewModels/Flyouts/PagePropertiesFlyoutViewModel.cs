/*
 * Loading a page into InitialiseFlyoutData sets CurrentPage and copies its header and description
 * into the editable PageHeader and PageDescription. Each later edit to those two re-runs
 * UpdateHasChanges, which compares them with the page's stored values. CanClose reads HasChanges
 * to decide whether to ask the user. Saving writes the values back and notifies others through the
 * messenger passed to the constructor.
 */
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Enums;
using SiMon_Common.Messages.Async;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.ViewModels.Flyouts;

/// <summary>
/// Settings flyout page that edits the header and description of a page. The edits stay in this
/// view model until they are saved; saving writes them to the page and sends an
/// <see cref="UpdatePagePropertiesMessage"/>. Closing with unsaved edits asks whether to save,
/// discard or keep the flyout open.
/// </summary>
public partial class PagePropertiesFlyoutViewModel : MenuFlyoutViewModel
{
    private readonly IMacroEditorDialogService _DialogService;

    public PagePropertiesFlyoutViewModel(IMacroEditorDialogService dialogService, IMessenger messenger) : base(messenger)
    {
        _DialogService = dialogService;
    }

    public override string FlyoutHeader => "Page properties";

    public override DialogIconKind FlyoutHeaderIcon => DialogIconKind.Settings;

    #region Observable properties

    [ObservableProperty]
    public partial EditorPage? CurrentPage { get; set; }

    [ObservableProperty]
    public partial string PageHeader { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string PageDescription { get; set; } = string.Empty;

    [ObservableProperty]
    public partial bool HasChanges { get; set; }

    partial void OnPageHeaderChanged(string value) => UpdateHasChanges();

    partial void OnPageDescriptionChanged(string value) => UpdateHasChanges();

    #endregion

    #region Entering/closing the flyout

    public override async Task<bool> InitialiseFlyoutData(object? data = null)
    {
        // Anything other than an EditorPage is rejected with false and nothing is loaded.
        if (data is not EditorPage page) return false;

        CurrentPage = page;
        // CurrentPage is set first, so the change callbacks fired while loading compare against
        // the new page.
        LoadPageProperties(page);

        await Task.CompletedTask;
        return true;
    }

    public override async Task<bool> CanClose()
    {
        // Without edits no dialog is shown and the flyout closes at once.
        if (!HasChanges) return true;

        var result = await _DialogService.AskUserHowToProceedWithUnsavedEditorPageInformation();
        switch (result)
        {
            case YesNoCancelDialogResult.Yes:
                SavePageProperties();
                return true;

            // Reloading from the page drops the edits before the flyout closes.
            case YesNoCancelDialogResult.No:
                DiscardChanges();
                return true;

            // Cancel, or any other result, keeps the flyout open with its edits intact.
            default:
                return false;
        }
    }

    #endregion

    #region Commands

    [RelayCommand]
    private void SavePageProperties()
    {
        var page = CurrentPage;
        if (page is null) return;

        page.PageHeader = PageHeader;
        page.PageDescription = PageDescription;
        // Assigning the page's own properties does not run UpdateHasChanges, so the flag is
        // cleared here.
        HasChanges = false;

        Trace.TraceInformation($"Saving properties of page '{page.PageHeader}'");
        Messenger.Send(new UpdatePagePropertiesMessage(page));
    }

    [RelayCommand]
    private void DiscardChanges()
    {
        // With no page loaded, discarding does nothing.
        if (CurrentPage is { } page) LoadPageProperties(page);
    }

    #endregion

    private void LoadPageProperties(EditorPage page)
    {
        PageHeader = page.PageHeader;
        PageDescription = page.PageDescription;
        // Cleared last because the header assignment re-evaluates while PageDescription still
        // holds the previous page's value.
        HasChanges = false;
    }

    private void UpdateHasChanges()
    {
        var page = CurrentPage;
        // Ordinal comparison: page header "A" edited to "B" gives true, and back to "A" gives
        // false again.
        HasChanges = page is not null
                     && (!string.Equals(page.PageHeader, PageHeader) || !string.Equals(page.PageDescription, PageDescription));
    }
}
