/*
 * Holds the bindable state of a workspace connection screen: login and address fields, stored and
 * offered configurations, filters, version strings and the view objects for models, results,
 * status, recent projects and workflows. Each [ObservableProperty] field is turned by the
 * CommunityToolkit source generator into a public property that raises change notifications, so
 * the class must stay partial.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Client.Library.Shared;
using TorleLor.Client.Library;

namespace TorleLor.Client.ViewModels;

public partial class WorkspaceConnector : ObservableObject
{
    /// <summary>
    /// Set independently of AvailableStoredConfigurations, so nothing here keeps the two in
    /// agreement.
    /// </summary>
    [ObservableProperty]
    private bool _hasAvailableStoredConfigurations;
    
    [ObservableProperty]
    private AvailableStoredConfigurationView? _availableStoredConfigurations;
    
    [ObservableProperty]
    private StoredConfigurationView? _selectedStoredConfiguration;

    [ObservableProperty]
    private SimulationParameterView? _simulationConfigurationView;

    [ObservableProperty]
    private OfferedPlanConfigurationView? _availableConsumptionPlansView;

    [ObservableProperty]
    private PlanConfigurationView? _availableConfigurationsView;
    
    [ObservableProperty]
    private string? _username;
    
    [ObservableProperty]
    private string? _password;

    [ObservableProperty]
    private string? _ip;
    
    /// <summary>
    /// Nullable, so an unset port stays distinct from zero.
    /// </summary>
    [ObservableProperty]
    private int? _port;

    [ObservableProperty]
    private StoredConfigurationView? _configuration;

    [ObservableProperty]
    private string? _gatewayIp;
    
    [ObservableProperty]
    private bool _allowGatewayIpSelection;

    [ObservableProperty]
    private DefinitionView? _definitionsView;
    
    [ObservableProperty]
    private string? _stringFilter;
    
    [ObservableProperty]
    private DefinitionDTO? _definitionDTO;

    /// <summary>
    /// Created eagerly, unlike the other reference fields, so it is not null after construction.
    /// </summary>
    [ObservableProperty]
    private ReadOnlyWorkspaceManager _readOnlyWorkspaceManager = new();
    
    [ObservableProperty]
    private bool _showHiddenElements;
    
    [ObservableProperty]
    private ModelsView? _modelsView;
    
    [ObservableProperty]
    private ResultsView? _resultsView;
    
    [ObservableProperty]
    private StatusView? _statusView;
    
    [ObservableProperty]
    private string? _recentProjectsStringFilter;
    
    [ObservableProperty]
    private RecentProjectsView? _recentProjectsView;

    [ObservableProperty]
    private WorkflowsView? _workflowsView;

    [ObservableProperty]
    private string? _currentVersion;
    
    /// <summary>
    /// Stored beside CurrentVersion with no comparison made here.
    /// </summary>
    [ObservableProperty]
    private string? _updatedVersion;
} 
