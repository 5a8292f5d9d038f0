/*
 * Adds a WPF collection view over the base class's CurrentWorkflows, so workflows are grouped,
 * sorted by name and filtered by the text in StringFilter. The constructor builds the view. It is
 * refreshed both when the base reports an updated collection and when StringFilter changes.
 * OpenInBrowser hands the selected workflow's path to the shell.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Data;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.WPF.Resources.Converter;

namespace TorleLor.WPF.ViewModels;

public partial class WorkflowsWpfViewModel : WorkflowsViewModel
{
    #region Construction and destruction
    public WorkflowsWpfViewModel(IWorkflowService workflowService, ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService) :
        base(workflowService, apiService, settingsService, communicationService)
    { 
        WorkflowsView = CollectionViewSource.GetDefaultView(CurrentWorkflows);
        // Groups by the converted Group value with case-insensitive comparison, so "power" and "
        // POWER " share the group Power. The static converter is initialised before any instance
        // constructor runs, so it is not null here.
        WorkflowsView.GroupDescriptions.Add(new PropertyGroupDescription("Group", _WorkflowGroupConverter, StringComparison.CurrentCultureIgnoreCase));
        WorkflowsView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        WorkflowsView.Filter = WorkflowFilter;
    }
    #endregion

    #region Public properties
    [ObservableProperty] ICollectionView _WorkflowsView;

    [ObservableProperty] string _StringFilter = string.Empty;
    #endregion

    #region Commands
    [RelayCommand]
    void OpenInBrowser()
    {
        var workflow = SelectedWorkflow;
        if (workflow == null) return;

        var url = workflow.AbsolutePath;
        try
        {
            // UseShellExecute lets the operating system open the path with its default handler.
            // Any exception while starting the process is caught and dropped.
            var ps = new ProcessStartInfo(url) { UseShellExecute = true };
            var process = new Process { StartInfo = ps };

            process.Start();
        }
        catch (Exception) {}
    }

    #endregion

    #region Private methods
    bool WorkflowFilter(object item)
    {
        if (item is not TorleLor.Client.Library.Models.Workflow workflow) return false;
        
        var filter = StringFilter;
        // An empty or whitespace filter shows every workflow; otherwise the name and description
        // checks are case-sensitive ordinal substring matches.
        if (string.IsNullOrWhiteSpace(filter)) return true;

        #region Check if the filter text is in the name, description or keywords of the workflow
        var inName = workflow.Name.Contains(filter);
        var inDescription = workflow.Description.Contains(filter);
        var inKeywords = workflow.Keywords.Contains(filter);
        #endregion

        return inName || inDescription || inKeywords;
    }

    protected override void OnCollectionUpdated()
    {
        base.OnCollectionUpdated();
        WorkflowsView?.Refresh();
    }

    static readonly WorkflowGroupConverter _WorkflowGroupConverter = new();

    partial void OnStringFilterChanged(string value)
    {
        WorkflowsView.Refresh();
    }
    #endregion
}
