/*
 * Lists the cached editor functions for the logical operations flyout through a view sorted by
 * Header and filtered by the base's EditorFunctionFilter. The constructor creates the view once
 * from a copy of the cache. UpdateCollection re-runs the filter and sort over that copy.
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
/// <see cref="ArithmeticOperationsFlyoutWpfViewModel"/>
/// </summary>
public partial class LogicalOperationsFlyoutWpfViewModel : LogicalOperationsFlyoutViewModel
{
    #region Fields, Properites and Constructors

    [ObservableProperty]
    private ICollectionView _AvailableEditorFunctionsView;

    public override EditorItemFlyoutMenuType FlyoutMenuType => EditorItemFlyoutMenuType.ArithmeticOperations;

    public LogicalOperationsFlyoutWpfViewModel(ICacheService cacheService,
                                             IBasicDialogService dialogService,
                                             IMessenger messenger,
                                             IEditorItemServiceManager editorItemServiceManager,
                                             IEditorMacroSNameGenerator editorMacroSNameGenerator,
                                             IEditorItemPropertiesService editorItemPropertiesService)
       : base(cacheService, dialogService, messenger, editorItemServiceManager, editorMacroSNameGenerator, editorItemPropertiesService)
    {
        // The view is null until this call, and UpdateCollection's null-conditional Refresh skips
        // it in that state.
        InitialiseCollection();
    }

    #endregion

    #region LogicalOperationsFlyoutViewModel implementation

    /// <summary>
    /// The cache is copied into a new List, so the view shows only the functions present at this
    /// moment. Calling this again builds a fresh list and default view instead of updating the old
    /// one.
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
        // Refresh checks every copied function against EditorFunctionFilter again and reorders the
        // remaining ones by Header.
        AvailableEditorFunctionsView?.Refresh();
    }

    #endregion
}
