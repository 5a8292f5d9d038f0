/*
 * Wraps the four import-result collections from the base view model in sorted WPF views: imported
 * variables by VariableName, imported functions by ModelName, and missing variable and function
 * types by TypeName. The constructor builds each view once over the base's backing fields. Each of
 * the four Updated overrides then refreshes its matching view so the sort is applied again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Interfaces.Services;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.Editor.ViewModels;

/// <summary>
/// ViewModel for Import Overview page - in Wpf with ICollectionView
/// </summary>
public partial class PageImportOverviewWpfViewModel : PageImportOverviewViewModel
{
    #region Fields, Properties and Constructors

    [ObservableProperty]
    private ICollectionView _ImportVariablesView;

    [ObservableProperty]
    private ICollectionView _ImportFunctionsView;

    [ObservableProperty]
    private ICollectionView _MissingVariableModelsView;

    [ObservableProperty]
    private ICollectionView _MissingFunctionModelsView;

    public PageImportOverviewWpfViewModel(IPageSynchronisationServiceManager serviceManager, IMessenger messenger) : base(serviceManager, messenger) 
    {
        // GetDefaultView returns the single default view WPF keeps for a source collection. The
        // sort added here therefore also applies to any control bound directly to
        // _ImportVariables, and the same holds for the other three views.
        ImportVariablesView = CollectionViewSource.GetDefaultView(_ImportVariables);
        ImportVariablesView.SortDescriptions.Add(new SortDescription(nameof(Models.ImportVariable.VariableName), ListSortDirection.Ascending));

        ImportFunctionsView = CollectionViewSource.GetDefaultView(_ImportFunctions);
        ImportFunctionsView.SortDescriptions.Add(new SortDescription(nameof(Models.ImportFunctionModelGroup.ModelName), ListSortDirection.Ascending));

        MissingVariableModelsView = CollectionViewSource.GetDefaultView(_MissingVariableModels);
        MissingVariableModelsView.SortDescriptions.Add(new SortDescription(nameof(Models.MissingVariableModel.TypeName), ListSortDirection.Ascending));

        MissingFunctionModelsView = CollectionViewSource.GetDefaultView(_MissingFunctionModels);
        MissingFunctionModelsView.SortDescriptions.Add(new SortDescription(nameof(Models.MissingFunctionModel.TypeName), ListSortDirection.Ascending));
    }

    #endregion

    #region PageImportOverviewViewModel Implementation

    /// <summary>
    /// Refresh re-runs the sort over every item. A view tracks only notified adds and removes, so
    /// items changed in place or a source without change notifications stay out of order until this
    /// call.
    /// </summary>
    protected override void ImportVariablesUpdated()
    {
        ImportVariablesView!.Refresh();
    }

    protected override void ImportFunctionsUpdated()
    {
        ImportFunctionsView!.Refresh();
    }

    protected override void MissingFunctionModelsUpdated()
    {
        // The view is assigned in the constructor, so the null-forgiving operator relies on this
        // override only running after construction.
        MissingFunctionModelsView!.Refresh();
    }

    protected override void MissingVariableModelsUpdated()
    {
        MissingVariableModelsView!.Refresh();
    }

    #endregion
}
