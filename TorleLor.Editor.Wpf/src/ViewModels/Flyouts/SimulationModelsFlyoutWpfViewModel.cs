/*
 * Lists the non-variant cached editor functions for the simulation models flyout, sorted by
 * Header, grouped by ModelTags and filtered by the base's EditorFunctionFilter. The view is built
 * once in the constructor from a snapshot of the cache. UpdateCollection refreshes it so grouping,
 * sort and filter are applied again to that snapshot.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.Editor.ViewModels.Flyouts;

public partial class SimulationModelsFlyoutWpfViewModel : SimulationModelsFlyoutViewModel
{
    #region Fields, Properites and Constructors

    [ObservableProperty]
    private ICollectionView _AvailableEditorFunctionsView;

    public SimulationModelsFlyoutWpfViewModel(ICacheService cacheService,
                                            IBasicDialogService dialogService,
                                            IMessenger messenger,
                                            IEditorItemServiceManager editorItemServiceManager,
                                            IEditorMacroSNameGenerator editorMacroSNameGenerator,
                                            IEditorItemPropertiesService editorItemPropertiesService)
        : base(cacheService, dialogService, messenger, editorItemServiceManager, editorMacroSNameGenerator, editorItemPropertiesService)
    {
        // Until this runs the view is null, so an earlier UpdateCollection call does nothing.
        InitialiseCollection();
    }

    #endregion

    #region SimulationModelsFlyoutViewModel implementation

    /// <summary>
    /// Variants are dropped before the snapshot is taken, so EditorFunctionFilter never sees them
    /// and no search text can bring them back. The copied list also means functions added to the
    /// cache later appear only after this method runs again.
    /// </summary>
    protected override void InitialiseCollection()
    {
        // Convert to List<EditorFunction>, leaving out all variants
        var availableFunctions = _CacheService.EditorFunctions
            .Where(x => !x.IsVariant)
            .ToList();

        // Create the custom collection view
        AvailableEditorFunctionsView = CollectionViewSource.GetDefaultView(availableFunctions);

        // Initialise Sort order
        AvailableEditorFunctionsView!.SortDescriptions.Add(new SortDescription(nameof(EditorFunction.Header), ListSortDirection.Ascending));

        // Initialise grouping based on the model tags of each function
        var groupDescrFunctionCategories = new PropertyGroupDescription(nameof(EditorFunction.ModelTags));
        // Groups come from each function's ModelTags value. If that value is a collection, WPF
        // puts the function into one group per element, so a function with two tags is listed
        // twice. The Header sort still orders items within each group.
        AvailableEditorFunctionsView.GroupDescriptions.Add(groupDescrFunctionCategories);

        // Initialise advanced filtering
        AvailableEditorFunctionsView!.Filter = EditorFunctionFilter;
    }

    protected override void UpdateCollection()
    {
        // Refresh recomputes the groups too, so a function whose ModelTags value changed moves to
        // its new group only after this call.
        AvailableEditorFunctionsView?.Refresh();
    }

    #endregion
}
