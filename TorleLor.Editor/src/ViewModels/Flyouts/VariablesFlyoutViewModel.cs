/*
 * Base view model for a variables flyout that lists data configurations, lets the user pick one
 * for preview, and adds new ones by name. Derived classes own the displayed collections through
 * InitialiseCollections and UpdateCollections. This class calls UpdateCollections when the filter
 * string or the hide-system flag changes, after an add, and on each
 * AvailableDataKonfigsUpdatedMessage. Selecting a configuration sends a preview message through
 * the messenger and then clears the selection, so the same entry can be picked again.
 * CanSelectDataKonfigForPreview blocks selection while an add is in progress.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models.Flyouts;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace TorleLor.Editor.ViewModels.Flyouts;

public abstract partial class VariablesFlyoutViewModel : ItemMenuFlyoutViewModel, IRecipient<EditorPageSearchUpdateMessage>, IRecipient<AvailableDataKonfigsUpdatedMessage>
{

    #region abstracts

    /// <summary>
    /// InitialiseCollections runs only when an update message reports a changed collection;
    /// UpdateCollections runs on every refresh path in this class.
    /// </summary>
    protected abstract void InitialiseCollections();
    protected abstract void UpdateCollections();

    #endregion

    #region fields

    /// <summary>
    /// New entries are added straight into this service's DataKonfigs list, and duplicate names are
    /// checked against the same list.
    /// </summary>
    protected readonly ICacheService _MacroEditorCacheService;
    protected readonly IDispatcherService _DispatcherService;

    #endregion

    #region observable


    [ObservableProperty]
    private ObservableCollection<VariablesFlyoutMenuOption> _FlyoutOptions;

    [ObservableProperty]
    private string _NewVariableName = string.Empty;

    [ObservableProperty]
    private clsDataKonfig? _SelectedDatakonfig;

    [ObservableProperty]
    private string _DataKonfigFilterString = string.Empty;

    [ObservableProperty]
    private bool _IsDataKonfigStringFilterActive;

    [ObservableProperty]
    private bool _HideSystemDatakonfigs;

    [ObservableProperty]
    private bool _HasFullAccess = true;

    /// <summary>
    /// Both selection commands return early while this is false, which is only the case inside
    /// AddNewDataKonfig.
    /// </summary>
    [ObservableProperty]
    private bool _CanSelectDataKonfigForPreview = true;

    // On changed properties

    partial void OnSelectedDatakonfigChanged(clsDataKonfig? value)
        => SelectDK(value!);

    /// <summary>
    /// Every edit of the filter text triggers a refresh in the derived class.
    /// </summary>
    partial void OnDataKonfigFilterStringChanged(string value)
        => UpdateCollections();

    partial void OnHideSystemDatakonfigsChanged(bool value)
        => UpdateCollections();


    #endregion

    #region properties

    public override EditorItemFlyoutMenuType FlyoutMenuType
        => EditorItemFlyoutMenuType.Variables;

    #endregion

    #region constructor

    protected VariablesFlyoutViewModel(ICacheService macroEditorCacheService, IMessenger messenger, IDispatcherService dispatcherService) : base(messenger)
    {
        _MacroEditorCacheService = macroEditorCacheService;
        _DispatcherService = dispatcherService;

        // The option list is built once, in the constructor.
        FlyoutOptions = new ObservableCollection<VariablesFlyoutMenuOption>(FlyoutMenuItems.GetVariablesMenuActions());
    }

    #endregion

    #region commands

    /// <summary>
    /// Sets the property rather than calling SelectDK directly; the change handler then calls
    /// SelectDK. The generated setter skips that handler when the value is unchanged.
    /// </summary>
    [RelayCommand]
    private void SelectTriggerDK(clsDataKonfig dk)
    {
        if (dk is null)
            return;

        if (!CanSelectDataKonfigForPreview)
            return;

        SelectedDatakonfig = dk;
    }

    [RelayCommand]
    private void SelectDK(clsDataKonfig selectedDK)
    {
        if (selectedDK is null)
            return;

        if (!CanSelectDataKonfigForPreview)
            return;

        Messenger.Send(new DatakonfigPreviewItemSelectedMessage(selectedDK, false));

        Trace.TraceInformation($"DK {selectedDK.sName} was selected");

        // Setting null re-enters SelectDK through the change handler, which returns at the null
        // check.
        SelectedDatakonfig = null;
        // When SelectDK is invoked as a command while the property is already null, the setter
        // raises no notification, so this call forces one.
        OnPropertyChanged(nameof(SelectedDatakonfig));
    }

    [RelayCommand]
    private void ExecuteVariablesMenuOption(VariablesFlyoutMenuOption option)
    {
        if (option is null)
            return;

        VariablesFlyoutAction action = option.FlyoutAction;

        Trace.TraceInformation($"Menu option {action} has been selected");

        switch (action)
        {
            case VariablesFlyoutAction.AddVariable:
                // Names are trimmed first, so "  Speed " is stored as "Speed". A name that is
                // blank after trimming is ignored.
                string trimmedString = NewVariableName.Trim();

                if (trimmedString.IsNullOrWhiteSpace())
                    return;

                // The comparison ignores case under the invariant culture, so "speed" is rejected
                // when "SPEED" already exists.
                if (_MacroEditorCacheService.DataKonfigs.Any(x => string.Equals(x.sName, trimmedString, StringComparison.InvariantCultureIgnoreCase)))
                    return;

                AddNewDataKonfig(trimmedString);

                break;
            // Every other action does nothing.
            default:
                return;
        }
    }

    #endregion

    #region methods

    private void AddNewDataKonfig(string sName)
    {
        try
        {
            // The finally block restores the flag even if Add or UpdateCollections throws.
            CanSelectDataKonfigForPreview = false;

            // The new entry sets only sName; all other members keep their defaults.
            _MacroEditorCacheService.DataKonfigs.Add(new clsDataKonfig
            {
                sName = sName,
            });

            UpdateCollections();
        }
        finally
        {
            CanSelectDataKonfigForPreview = true;
        }
    }

    #endregion

    #region message receivers

    public void Receive(EditorPageSearchUpdateMessage message)
    {
    }

    public void Receive(AvailableDataKonfigsUpdatedMessage message)
    {
        // Clearing the selection first triggers SelectDK with null, which returns without sending
        // a preview.
        SelectedDatakonfig = null;

        if (message.CollectionWasUpdated)
        {
            InitialiseCollections();
        }
        UpdateCollections();
    }

    #endregion

    /// <summary>
    /// Filter predicate for the displayed list: an object that is not a clsDataKonfig is excluded,
    /// and a blank filter passes every entry. Otherwise the filter text must appear in sName or
    /// bez, ignoring case; for example, "temp" matches an entry whose sName is "RoomTemp".
    /// </summary>
    protected bool DataKonfigFilter(object item)
    {
        if (item is not clsDataKonfig dk)
            return false;

        string? filterString = DataKonfigFilterString;

        if (string.IsNullOrWhiteSpace(filterString))
            return true;

        if (dk.sName.Contains(filterString, StringComparison.OrdinalIgnoreCase) || dk.bez.Contains(filterString, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }
}
