/*
 * Lists the cached editor functions for the arithmetic operations flyout as a view sorted by
 * Header and filtered by the base's EditorFunctionFilter. The constructor builds the view once
 * from a snapshot of the cache. UpdateCollection then refreshes that view so the filter and sort
 * are applied again to the same snapshot.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.Editor.ViewModels.Flyouts;

/// <summary>
/// WPF-specific implementation of <c>ArithmeticOperationsFlyoutViewModel</c> that uses <c>ICollectionView</c>
/// to support filtering, sorting, and grouping in the UI
/// </summary>
public partial class ArithmeticOperationsFlyoutWpfViewModel : ArithmeticOperationsFlyoutViewModel
{
    #region Fields, Properites and Constructors

    [ObservableProperty]
    private ICollectionView _AvailableEditorFunctionsView;

    public override EditorItemFlyoutMenuType FlyoutMenuType => EditorItemFlyoutMenuType.ArithmeticOperations;

    public ArithmeticOperationsFlyoutWpfViewModel(ICacheService cacheService,
                                             IBasicDialogService dialogService,
                                             IMessenger messenger,
                                             IEditorItemServiceManager editorItemServiceManager,
                                             IEditorMacroSNameGenerator editorMacroSNameGenerator,
                                             IEditorItemPropertiesService editorItemPropertiesService)
        : base(cacheService, dialogService, messenger, editorItemServiceManager, editorMacroSNameGenerator, editorItemPropertiesService)
    {
        // The view exists only after this call; before it, UpdateCollection's null-conditional
        // Refresh does nothing.
        InitialiseCollection();
    }

    #endregion

    #region ArithmeticOperationsFlyoutViewModel implementation

    /// <summary>
    /// Copies the cache into a new List, so the view works on a snapshot: functions added to the
    /// cache later do not appear until this method runs again. Because each call produces a fresh
    /// list, GetDefaultView returns a new view rather than reusing one from a previous call.
    /// </summary>
    protected override void InitialiseCollection()
    {
        // Convert to List<EditorFunction>
        var availableFunctions = _CacheService.EditorFunctions
            .ToList();

        // Create the custom collection view
        AvailableEditorFunctionsView = CollectionViewSource.GetDefaultView(availableFunctions);

        // Initialise Sort order
        AvailableEditorFunctionsView!.SortDescriptions.Add(new SortDescription(nameof(EditorFunction.Header), ListSortDirection.Ascending));

        // Filter Out items that do not meet the filtering criteria
        AvailableEditorFunctionsView!.Filter = EditorFunctionFilter;
    }

    protected override void UpdateCollection()
    {
        // Refresh re-runs EditorFunctionFilter over every function in the snapshot and re-sorts by
        // Header. It does not pick up new cache entries.
        AvailableEditorFunctionsView?.Refresh();
    }

    #endregion
}
