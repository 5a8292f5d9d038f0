/*
 * Lists the cached editor functions for the data sources flyout in a view sorted by Header and
 * narrowed by the base's EditorFunctionFilter. The view is built once in the constructor over a
 * copied list. UpdateCollection re-applies the filter and sort to that list.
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
public partial class DataSourcesFlyoutWpfViewModel : DataSourcesFlyoutViewModel
{
    #region Fields, Properites and Constructors

    [ObservableProperty]
    private ICollectionView _AvailableEditorFunctionsView;

    public override EditorItemFlyoutMenuType FlyoutMenuType => EditorItemFlyoutMenuType.ArithmeticOperations;

    public DataSourcesFlyoutWpfViewModel(ICacheService cacheService,
                                         IBasicDialogService dialogService,
                                         IMessenger messenger,
                                         IEditorItemServiceManager editorItemServiceManager,
                                         IEditorMacroSNameGenerator editorMacroSNameGenerator,
                                         IEditorItemPropertiesService editorItemPropertiesService)
       : base(cacheService, dialogService, messenger, editorItemServiceManager, editorMacroSNameGenerator, editorItemPropertiesService)
    {
        // Until this call assigns the view, the null-conditional in UpdateCollection makes a
        // refresh a no-op.
        InitialiseCollection();
    }

    #endregion

    #region DataSourcesFlyoutViewModel implementation

    /// <summary>
    /// ToList takes a copy of the cache, so later cache additions stay invisible until this method
    /// is called again. Each call yields a new list and therefore a new default view, replacing the
    /// previous one.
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
        // Refresh evaluates EditorFunctionFilter for every function in the copied list and
        // re-sorts the survivors by Header.
        AvailableEditorFunctionsView?.Refresh();
    }

    #endregion
}
