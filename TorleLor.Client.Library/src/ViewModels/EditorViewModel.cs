/*
 * Drives the simulation-definition editor. The constructor rebuilds the macro editor cache: editor
 * functions, templates and editor models from the resource cache's simulation models, plus default
 * variables. It then mirrors that data into the shared clsCacheBase. On navigation it loads a
 * definition, either from the payload or from the selected simulation, resets the pages unless the
 * cache already holds that definition, and opens a landing page. Page operations arrive through
 * the IMacroEditorCommandReceiver members, registered with MacroEditorViewModel on navigation and
 * unregistered on leaving. Saving converts every page's item cache to DTOs, validates them, sends
 * them to the API, then refreshes the configuration, the page histories and the recent projects.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using OneOf;
using SiMon_Classes;
using SiMon_Common.Enums;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;
using SiMon_Common.Services.Notifications;
using SiMon_Common.Utility;
using TorleLor.Client.Library.EventArguments;
using TorleLor.Client.Library.Interfaces.ServiceManager;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Contracts;
using TorleLor.Contracts.Validation;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Mapper;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Services.Validation;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace TorleLor.Client.Library.ViewModels;

public partial class EditorViewModel : SimulationClientBaseViewModel, IMacroEditorCommandReceiver
{
    #region services

    /// <summary>
    /// The service references are taken from the service manager in the constructor and, being
    /// readonly, are never replaced afterwards.
    /// </summary>
    protected readonly IStorageService _StorageService;
    protected readonly IUserStateService _UserStateService;
    protected readonly IPageService _PageService;
    protected readonly ISimulationResourceCacheService _ResourceCacheService;
    protected readonly IModelConfigurationBuilder _Builder;
    protected readonly IModelIdFinderService _ModelIdFinderService;
    protected readonly IEditorItemFinderService _EditorItemFinderService;
    /// <summary>
    /// Holds the macro templates, editor functions, editor models by id, variables and the cached
    /// simulation id. Several methods here clear and refill it and announce the changes through its
    /// Send...UpdateNotification calls.
    /// </summary>
    protected readonly ICacheService _MacroEditorCacheService;
    protected readonly IEditorWorkspaceService _EditorWorkspaceService;
    protected readonly IEditorWorkspaceHistoryService _HistoryService;
    protected readonly IMapper _MapService;
    protected readonly IValidationLogService _ValidationLogService;
    protected readonly IDispatcherService _DispatcherService;
    protected readonly IStartSimulationService _StartSimulationService;
    protected readonly IPageActionController _PageActions;
    protected readonly IPageSynchronisationService _PageSynchronisationService;
    protected readonly IDefinitionConfigurationService _DefinitionConfigurationService;
    protected readonly ILoggingManager _Logger;
    /// <summary>
    /// Received in the constructor. InitialiseSimonCache mirrors macro and variable data into it,
    /// and CheckPageIssues hands it to EditorResultEvaluator.
    /// </summary>
    protected readonly clsCacheBase _SimonCache;

    #endregion

    /// <summary>
    /// Copies the services before subscribing to configuration changes. The three initialisers then
    /// run in one dispatcher call, in a fixed order, because InitialiseSimonCache copies the
    /// templates and variables that the first two calls have just produced.
    /// </summary>
    public EditorViewModel(
        clsCacheBase cache,
        IMacroEditorViewModel macroEditorViewModel,
        IEditorServiceManager serviceManager)
        : base(serviceManager)
    {
        MacroEditorViewModel = macroEditorViewModel;
        _SimonCache = cache;
        _UserStateService = serviceManager.UserStateService;
        _PageService = serviceManager.PageService;
        _ResourceCacheService = serviceManager.ResourceCacheService;
        _EditorItemFinderService = serviceManager.EditorItemFinderService;
        _MacroEditorCacheService = serviceManager.MacroEditorCacheService;
        _EditorWorkspaceService = serviceManager.EditorWorkspaceService;
        _HistoryService = serviceManager.HistoryService;
        _MapService = serviceManager.MapService;
        _ValidationLogService = serviceManager.ValidationLogService;
        _DispatcherService = serviceManager.DispatcherService;
        _Builder = serviceManager.ModelConfigurationBuilder;
        _ModelIdFinderService = serviceManager.ModelIdFinderService;
        _StartSimulationService = serviceManager.StartSimulationService;
        _PageActions = serviceManager.PageActions;
        _PageSynchronisationService = serviceManager.PageSynchronisationService;
        _DefinitionConfigurationService = serviceManager.DefinitionConfigurationService;
        _StorageService = serviceManager.StorageService;
        _Logger = serviceManager.Logger;
        // Keeps CurrentConfiguration in step with the user state whenever the active configuration
        // changes.
        _UserStateService.ActiveConfigurationChanged += UserStateService_ActiveConfigurationChanged;
        _DispatcherService.Invoke(() =>
        {
            InitialiseEditorFunctions();
            InitialiseEditorVariables();
            InitialiseSimonCache(cache);
        });
        ShowViewModelTitle = false;
    }

    public IMacroEditorViewModel MacroEditorViewModel { get; }

    /// <summary>
    /// Exposes the page service's own collection rather than a copy, so pages added or removed by
    /// the service show up here directly.
    /// </summary>
    public ObservableCollection<EditorPage> AvailablePages => _PageService.AvailablePages;

    #region observable
    /// <summary>
    /// Set true by SetCurrentWorkspaceToUnsaved and RemovePage. Set false after a successful API
    /// update or configuration save. UpdateWorkspaceTitle also copies it from a page's
    /// HasUnsavedChanges. Import and single-page export call SaveAll first when it is true.
    /// </summary>
    [ObservableProperty]
    private bool _editorHasUnsavedContent;

    /// <summary>
    /// ReloadPageIfNecessary and UpdatePageProperties compare pages against this value, so only the
    /// current page is reloaded or has its properties saved there.
    /// </summary>
    [ObservableProperty]
    private EditorPage? _currentPage;

    /// <summary>
    /// Result of the last CheckPageIssues scan; it becomes true if at least one page reported
    /// issues.
    /// </summary>
    [ObservableProperty]
    private bool _anyConfigIssues;

    [ObservableProperty]
    private EditorPrivileges _privileges;

    [ObservableProperty]
    private MacroEditorSettings _editorSettings;

    [ObservableProperty]
    private string _workspaceTitle = string.Empty;

    [ObservableProperty]
    private bool _editorIsInitialised;

    /// <summary>
    /// The id of the current simulation.
    /// </summary>
    [ObservableProperty]
    private Guid _currentDefinitionID;

    /// <summary>
    /// The current identifier of the current definition
    /// </summary>
    [ObservableProperty]
    private string? _currentDefinitionIdentifier;

    /// <summary>
    /// The current description of the current definition
    /// </summary>
    [ObservableProperty]
    private string? _currentDefinitionDescription;

    /// <summary>
    /// Reset to null by GetCurrentSimulationDefinitionDetails and refilled by
    /// ApplyUserStateConfiguration when a configuration is selected.
    /// </summary>
    [ObservableProperty]
    private SimulationConfigurationDto? _currentConfiguration;
    #endregion

    #region privates
    /// <summary>
    /// Pages marked unsaved through EditorItemCacheUpdated. SetCurrentWorkspaceToUnsaved checks
    /// Contains, so a page appears at most once, and RemovePage takes a page out. HasUnsavedContent
    /// reports whether any are left.
    /// </summary>
    protected readonly ObservableCollection<EditorPage> _UnsavedPages = [];

    protected readonly ObservableCollection<SimulationConfigurationDto> _AvailableConfigurations = [];

    /// <summary>
    /// The directory chosen in the last export dialog, passed back to the next directory request so
    /// that dialog starts there.
    /// </summary>
    private string? _LastExportStorageLocation = null;
    #endregion privates

    #region configuration

    /// <summary>
    /// An empty id means no definition is loaded, so there is nothing to configure. Otherwise the
    /// definition id and true are handed to the configuration manager view.
    /// </summary>
    [RelayCommand]
    private async Task OpenConfigurationManager()
    {
        var currentSimulationId = CurrentDefinitionID;
        if (currentSimulationId == Guid.Empty)
            return;
        await SwitchViewAsync<ConfigurationManagerViewModel>(currentSimulationId, true);
    }

    /// <summary>
    /// Overwrites CurrentConfiguration only when a configuration is selected and not null. In every
    /// other case the previous value stays, including the null set when a definition is loaded.
    /// </summary>
    private void ApplyUserStateConfiguration()
    {
        var userStateService = _UserStateService;
        if (!userStateService.IsConfigurationSelected)
            return;
        var configuration = userStateService.Configuration;
        if (configuration is null)
            return;
        CurrentConfiguration = configuration;
    }

    private void UserStateService_ActiveConfigurationChanged(object? sender, SimulationSelectionEventArgs e)
    {
        ApplyUserStateConfiguration();
    }

    #endregion

    #region menu creation
    /// <summary>
    /// Whether the menu has already been created
    /// </summary>
    private bool _MenuHasBeenCreated;
    /// <summary>
    /// The internal list of menu entries
    /// </summary>
    private readonly List<MenuItemData> _MenuItems = [];

    /// <summary>
    /// The menu is built once and cached. Later calls return the same list instance, holding the
    /// commands that were captured on the first call.
    /// </summary>
    public override List<MenuItemData> GetViewModelMenu()
    {
        // The flag is set only after the list has been filled, so a second call skips the rebuild.
        if (_MenuHasBeenCreated)
        {
            return _MenuItems; // already created, no need to create it again
        }
        _MenuItems.Clear();
        var result = CreateHelpMenu();
        _MenuItems.AddRange(result);
        _MenuHasBeenCreated = true;
        return _MenuItems;
    }

    /// <summary>
    /// The Editor group comes before the Page group, in that order.
    /// </summary>
    private List<TopLevelMenuItemGroup> CreateHelpMenu()
    {
        List<TopLevelMenuItemGroup> helpMenu =
        [
            CreateEditorHelpMenu(),
            CreatePageHelpMenu()
        ];
        return helpMenu;
    }

    private TopLevelMenuItemGroup CreateEditorHelpMenu()
    {
        // Top-level Editor group: Save, a divider, an Open flyout sub-menu, then Activity.
        var editorHelpMenu = MenuBuilder.TopLevelSubMenu("Editor");
        MenuBuilder.AddCommand(
            editorHelpMenu,
            "Save",
            SaveEditorCommand,
            ShortcutWithIcon("Ctrl+S", MenuIconKind.Save));
        MenuBuilder.AddDivider(
            editorHelpMenu);
        // Each call's result becomes the target of the enclosing call, so the innermost call runs
        // first. Pages is added to the Open flyout sub-menu before Functions, Variables and
        // Annotations. Each entry passes its flyout type to OpenItemFlyoutCommand as the command
        // parameter.
        MenuBuilder.AddCommand(
            MenuBuilder.AddCommand(
                MenuBuilder.AddCommand(
                    MenuBuilder.AddCommand(
                        MenuBuilder.AddSubMenu(
                            editorHelpMenu,
                            "Open flyout",
                            new GroupArgs()
                            {
                                Icon = MenuIconKind.ListAlt
                            }
                            ),
                        "Pages",
                        OpenItemFlyoutCommand,
                        FlyoutType(EditorItemFlyoutMenuType.Pages)
                        ),
                    "Functions",
                    OpenItemFlyoutCommand,
                    FlyoutType(EditorItemFlyoutMenuType.SimulationModels)
                    ),
                "Variables",
                OpenItemFlyoutCommand,
                FlyoutType(EditorItemFlyoutMenuType.Variables)
                ),
            "Annotations",
            OpenItemFlyoutCommand,
            FlyoutType(EditorItemFlyoutMenuType.Annotations)
            );
        // Activity sits directly in the Editor group, after the sub-menu, and uses the variant of
        // FlyoutType that also sets an icon.
        MenuBuilder.AddCommand(
            editorHelpMenu,
            "Activity",
            OpenItemFlyoutCommand,
            FlyoutTypeWithicon(EditorItemFlyoutMenuType.ActivityInformation, MenuIconKind.Activity)
            );
        return editorHelpMenu;
    }

    /// <summary>
    /// Every Page entry delegates to a command on _PageActions, so this view model only supplies
    /// labels and icons. Remove and Export use the AfterSelection variants.
    /// </summary>
    private TopLevelMenuItemGroup CreatePageHelpMenu()
    {
        var editorHelpMenu = MenuBuilder.TopLevelSubMenu("Page");
        MenuBuilder.AddCommand(
            editorHelpMenu,
            "Add new",
            _PageActions.AddCommand,
            new CommandArgs()
            {
                Icon = MenuIconKind.Add
            });
        MenuBuilder.AddCommand(
            editorHelpMenu,
            "Remove",
            _PageActions.RemoveAfterSelectionCommand,
            new CommandArgs()
            {
                Icon = MenuIconKind.Remove
            });
        MenuBuilder.AddDivider(
            editorHelpMenu);
        MenuBuilder.AddCommand(
            editorHelpMenu,
            "Export",
            _PageActions.ExportAfterSelectionCommand,
            new CommandArgs()
            {
                Icon = MenuIconKind.Upload
            });
        MenuBuilder.AddCommand(
            editorHelpMenu,
            "Export all",
            _PageActions.ExportAllCommand,
            new CommandArgs()
            {
                Icon = MenuIconKind.ArrowRight
            });
        MenuBuilder.AddCommand(
            editorHelpMenu,
            "Import",
            _PageActions.ImportCommand,
            new CommandArgs()
            {
                Icon = MenuIconKind.Download
            });
        return editorHelpMenu;
    }

    /// <summary>
    /// Wraps the flyout type as the command parameter without an icon. FlyoutTypeWithicon below
    /// does the same and also sets the icon.
    /// </summary>
    private static CommandArgs FlyoutType(EditorItemFlyoutMenuType menuType) => CommandArgs.WithCommandParameter(menuType);
    private static CommandArgs FlyoutTypeWithicon(EditorItemFlyoutMenuType menuType, MenuIconKind iconKind)
    {
        var output = CommandArgs.WithCommandParameter(menuType);
        output.Icon = iconKind;
        return output;
    }
    #endregion
    public override string ViewModelTitle => "Editor";

    #region background tasks, navigation

    /// <summary>
    /// Initialises all parts relevant for the base editor functions (no pages yet)
    /// </summary>
    private void InitialiseEditorFunctions()
    {
        // The three collections are emptied first, so a rebuild does not append to entries left
        // from before. EditorModelsByModelId is filled with TryAdd, so for a repeated id the first
        // model wins.
        _MacroEditorCacheService.MacroTemplates.Clear();
        _MacroEditorCacheService.EditorFunctions.Clear();
        _MacroEditorCacheService.EditorModelsByModelId.Clear();
        var models = _ResourceCacheService.SimulationModels;
        // Groups only variant models, keyed by their base model id. For example, variants V1 and
        // V2 that both name base B give {B: [V1, V2]}. Models that are not variants never appear
        // as values here.
        var variantsByBaseModelId = models
            .Where(x => x.Value.IsVariant)
            .Select(x => x.Value)
            .GroupBy(x => x.VariantBaseModelId)
            .ToDictionary(x => x.Key, x => x.ToList());

        foreach (var (id, model) in models)
        {
            List<EditorFunctionVariant> variants = [];
            // A model tagged "Datasource" produces one function per data source through
            // GenerateDataSourceFunctions and no plain EditorFunction of its own.
            if (model.ModelTags.Contains("Datasource"))
            {
                GenerateDataSourceFunctions(model, variantsByBaseModelId);
                continue;
            }

            // Fills variants in place with the models grouped under this model's id; the list
            // stays empty when there are none.
            HandleModelVariants(variantsByBaseModelId, variants, model);
            // if the model is a variant and not in the available variants, skip it 
            if (model.IsVariant && variants.Count == 0)
            {
                // A variant with no models grouped under its own id ends here. Its template and
                // editor model are registered, if at all, when its base model is processed, by
                // HandleModelVariants or GenerateDataSourceFunctions.
                continue;
            }

            // A base model gets one template, one EditorModel keyed by its id and one
            // EditorFunction carrying its collected variants.
            var template = SimulationModelInfo.BuildTemplate(model);
            var editorModel = new EditorModel(id, template, model);
            _MacroEditorCacheService.MacroTemplates.Add(template);
            _MacroEditorCacheService.EditorModelsByModelId.TryAdd(id, editorModel);
            var editorFunction = new EditorFunction(model.Name, template, model, variants);
            _MacroEditorCacheService.EditorFunctions.Add(editorFunction);
        }
        // Sent once after the loop, so listeners see the complete function list and not partial
        // updates.
        _MacroEditorCacheService.SendAvailableEditorFunctionsUpdateNotification(collectionWasUpdated: true);
    }

    /// <summary>
    /// Creates and adds templates for all variants available for the model
    /// </summary>
    private void HandleModelVariants(Dictionary<Guid, List<SimulationModelInfo>> variantsByBaseModelId, List<EditorFunctionVariant> variants, SimulationModelInfo model)
    {
        // The caller's list is extended in place. A model with no group entry leaves it empty,
        // which InitialiseEditorFunctions then uses to skip variant models.
        var key = model.SimulationModelId;
        if (!variantsByBaseModelId.TryGetValue(key, out var variantModels))
        {
            return;
        }

        foreach (var variantModel in variantModels)
        {
            // Variants tagged "Datasource" are left out of normal functions. They are reachable
            // only when their base is itself a Datasource model handled by
            // GenerateDataSourceFunctions.
            if (variantModel.ModelTags.Contains("Datasource"))
            {
                // we ignore these   
                continue;
            }

            var variantId = variantModel.SimulationModelId;
            var variantTemplate = SimulationModelInfo.BuildTemplate(variantModel);
            // The variant's template and editor model become available on their own, but the
            // variant does not become an EditorFunction. It is listed only inside its base
            // function's variants.
            _MacroEditorCacheService.MacroTemplates.Add(variantTemplate);
            var variantEditorModel = new EditorModel(variantId, variantTemplate, variantModel);
            _MacroEditorCacheService.EditorModelsByModelId.TryAdd(variantId, variantEditorModel);
            // Copies the input count and identifier string from the variant model so the function
            // variant can describe itself.
            var variantSettings = new VariantSettings
            {
                NumberOfInputs = variantModel.VariantInputNumber,
                IdentifierString = variantModel.VariantIdentifier
            };

            var editorFunctionVariant = new EditorFunctionVariant(variantTemplate, variantSettings, variantModel);
            variants.Add(editorFunctionVariant);
        }
    }

    /// <summary>
    /// Builds one base function per data source in the resource cache. Each gets a copy of every
    /// grouped variant, with paramName09 set to the data source id string and paramName10 to its
    /// display name. Example: data sources D1 and D2 with variants V1 and V2 give two functions of
    /// two variants each, and four variant templates in MacroTemplates. A Datasource model with
    /// nothing grouped under its id produces nothing.
    /// </summary>
    private void GenerateDataSourceFunctions(SimulationModelInfo? model, Dictionary<Guid, List<SimulationModelInfo>> variantsByBaseModelId)
    {
        if (model is null)
        {
            return;
        }
        var key = model.SimulationModelId;
        if (!variantsByBaseModelId.TryGetValue(key, out var variantModels))
        {
            return;
        }

        var dataSources = _ResourceCacheService.DataSources;
        foreach (var (dataSourceId, dataSource) in dataSources)
        {
            List<EditorFunctionVariant> variants = [];
            var dataSourceName = dataSource.DisplayName;
            var dsId = dataSource.Id;
            // first create variants 
            foreach (var variantModel in variantModels)
            {
                var variantId = variantModel.SimulationModelId;
                var variantTemplate = SimulationModelInfo.BuildTemplate(variantModel);
                variantTemplate.paramName09 = dsId.ToString();
                variantTemplate.paramName10 = dataSourceName;
                var variantEditorModel = new EditorModel(variantId, variantTemplate, variantModel);
                // The variant id repeats for every data source, and TryAdd keeps the first entry.
                // So EditorModelsByModelId holds the editor model built for the first data source
                // iterated, while each function variant keeps its own template.
                _MacroEditorCacheService.EditorModelsByModelId.TryAdd(variantId, variantEditorModel);
                var variantSettings = new VariantSettings
                {
                    NumberOfInputs = variantModel.VariantInputNumber,
                    IdentifierString = variantModel.VariantIdentifier
                };

                var editorFunctionVariant = new EditorFunctionVariant(variantTemplate, variantSettings, variantModel);
                variants.Add(editorFunctionVariant);
                _MacroEditorCacheService.MacroTemplates.Add(variantTemplate);
            }

            // then create base function
            var template = SimulationModelInfo.BuildTemplate(model);
            // The base template carries the same data source id and name as its variants. It is
            // stored only in the EditorFunction and not added to MacroTemplates.
            template.paramName09 = dsId.ToString();
            template.paramName10 = dataSourceName;
            // set name of origin to the data source
            var editorFunction = new EditorFunction(dataSourceName, template, model, variants);
            // The function's display name is the data source name, so two data sources over one
            // model appear as two separately named functions.
            _MacroEditorCacheService.EditorFunctions.Add(editorFunction);
        }
    }

    /// <summary>
    /// Initialises parts of the editor, needs to happen after <see cref="InitialiseEditorFunctions"/>.
    /// </summary>
    private void InitialiseEditorVariables()
    {
        // The four default variables are seeded only when the cache is empty. An existing set is
        // kept untouched, and in that case no notification is sent.
        if (_MacroEditorCacheService.DataKonfigs.Count >= 1)
        {
            return;
        }

        _MacroEditorCacheService.DataKonfigs.Add(new clsDataKonfig()
        {
            sName = "Variable 1"
        });
        _MacroEditorCacheService.DataKonfigs.Add(new clsDataKonfig()
        {
            sName = "Variable 2"
        });
        _MacroEditorCacheService.DataKonfigs.Add(new clsDataKonfig()
        {
            sName = "Variable 3"
        });
        _MacroEditorCacheService.DataKonfigs.Add(new clsDataKonfig()
        {
            sName = "Variable 4"
        });
        // Unlike the function notification, this one passes collectionWasUpdated false.
        _MacroEditorCacheService.SendAvailableDataKonfigsUpdateNotification(collectionWasUpdated: false);
    }

    /// <summary>
    /// Replaces the contents of the three SiMon cache collections with the editor cache's macros,
    /// templates and variables. The dictionary is keyed by sName, and TryAdd means the first
    /// variable with a given name wins.
    /// </summary>
    private void InitialiseSimonCache(clsCacheBase cache)
    {
        cache.CachedMacros.Clear();
        cache.CachedMacros.AddRange(_MacroEditorCacheService.Macros);
        cache.CachedMacroVorlagen.Clear();
        cache.CachedMacroVorlagen.AddRange(_MacroEditorCacheService.MacroTemplates);
        cache.NewDKCacheDictionary.Clear();

        foreach (var dataKonfig in _MacroEditorCacheService.DataKonfigs)
        {
            cache.NewDKCacheDictionary.TryAdd(dataKonfig.sName, dataKonfig);
        }
    }

    /// <summary>
    /// Unregistering before the base call stops page commands reaching this view model once it is
    /// no longer the active view.
    /// </summary>
    public override void OnAwayNavigation()
    {
        MacroEditorViewModel.UnregisterCommandReceiver(this);
        base.OnAwayNavigation();
    }
    /// <summary>
    /// Is called when this view model is now the currently active view
    /// </summary>
    /// <param name="payload"></param>
    public override async void OnNavigation(object? payload)
    {
        // Registers as the command receiver before any loading, so page commands sent while the
        // definition is fetched reach this instance.
        base.OnNavigation(payload);
        MacroEditorViewModel.RegisterCommandReceiver(this);
        SimulationDefinitionDTO? definition;
        // A definition passed as the payload is used as it is, with no API call. Otherwise the
        // selected simulation is fetched. With no selection the method ends with the receiver
        // registered but nothing loaded.
        if (payload is SimulationDefinitionDTO entryToLoad)
        {
            definition = entryToLoad;
        }
        else
        {
            if (!_UserStateService.IsSimulationSelected)
            {
                return;
            }
            var simulationId = _UserStateService.SelectedSimulationId;
            definition = await LoadSimulation(simulationId);
        }

        // LoadSimulation returns null after a no-content or error response and has already
        // informed the user.
        if (definition is null)
            return;

        // The id, identifier and description are copied before the cache comparison, so they are
        // current on both paths below.
        await GetCurrentSimulationDefinitionDetails(definition);
        var cachedSimID = _MacroEditorCacheService.CachedSimulationID;
        // A definition id equal to CachedSimulationID keeps the existing pages and workspaces and
        // only reopens the first page.
        if (definition.ID == cachedSimID)
        {
            // editor overview already opened this definition and filled all caches correctly
            // load the landing page
            await ReloadEditorLandingPage();
            return;
        }

        // Trace for a new definition X: the reset removes the old pages, InitialiseEditor sets
        // CachedSimulationID to X and adds X's pages from the DTO, and the landing page then finds
        // CurrentDefinitionID equal to CachedSimulationID and skips LoadPages.
        await ResetEditorEnvironment();
        await InitialiseEditor(definition);
        await InitialiseEditorLandingPage();
    }


    /// <summary>
    /// Will be called after Navigation from a dialog will put us back into the view
    /// </summary>
    /// <param name="payload">Payload from back navigation from dialog</param>
    public override void OnNavigationAfterBackNavigation(object? payload)
    {
        // Returning from a dialog re-registers the receiver and re-reads the configuration, but
        // reloads no pages.
        base.OnNavigationAfterBackNavigation(payload);
        MacroEditorViewModel.RegisterCommandReceiver(this);
        ApplyUserStateConfiguration();
    }

    private async Task InitialiseEditor(SimulationDefinitionDTO definition)
    {
        // The cached id is set before the page check, so a definition without pages still counts
        // as cached and takes the reload path next time.
        _MacroEditorCacheService.CachedSimulationID = definition.ID;
        if (definition.Pages is null || definition.Pages.Count <= 0)
            return;
        // add pages previously saved for this simulation
        var pagesDTO = definition.Pages.ToList();
        // Pages come from the definition payload, which LoadSimulation requested with loadPages
        // set.
        await _PageService.AddExistingPagesFromPayload(pagesDTO);
    }

    #endregion

    #region save

    /// <summary>
    /// True, if there are unsaved changes on one or more pages.
    /// </summary>
    /// <returns></returns>
    public bool HasUnsavedContent() => _UnsavedPages.Count > 0;

    /// <summary>
    /// Saves the current configuration
    /// </summary>
    /// <returns></returns>
    public async Task SaveCurrent()
    {
        // Same effect as SaveAll: both send the single save message.
        await SaveEditor();
    }

    /// <summary>
    /// Saves each unsaved configuration
    /// </summary>
    /// <returns></returns>
    public async Task SaveAll()
    {
        // the save command will cause all pages to save
        await SaveEditor();
    }

    /// <summary>
    /// Sends a message to save the config, which will received by its editor
    /// </summary>
    /// <returns></returns>
    [RelayCommand]
    private async Task SaveEditor()
    {
        // Messenger.Send runs the registered handlers before it returns, but any asynchronous work
        // they start is not awaited here, so callers continue straight away.
        var message = new SaveCurrentConfigurationMessage();
        Messenger.Send(message);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Starts the simulation
    /// </summary>
    /// <returns></returns>
    [RelayCommand]
    private async Task StartSimulation()
    {
        // The view switches to simulation monitoring only when the start service reports success;
        // on false the editor stays as it is.
        var started = await _StartSimulationService.StartSimulation();
        if (!started)
        {
            return;
        }
        // Start simulation monitoring
        await SwitchViewAsync<SimulationStatusViewModel>(new SimulationStatusParameter(true));
    }
    #endregion

    #region workspace
    /// <summary>
    /// Opens the page with the workspace manager from the instruction. The title and activity log
    /// change only when LoadPage returns true, which it does for any non-null page.
    /// </summary>
    private async Task ChangeWorkspace(ChangeEditorWorkspaceData? instruction)
    {
        if (instruction is null)
            return;
        // fetch information from instruction
        var page = instruction.Page;
        var manager = instruction.WorkspaceManager;
        if (page is null)
            return;
        var loadResult = await LoadPage(page, workspaceManager: manager);
        if(!loadResult)
        {
            return;
        }
        UpdateWorkspaceTitle(page);
        AddToActivityLog($"Workspace context is now page {page.PageHeader}");
        await Task.CompletedTask;
    }

    /// <summary>
    /// The workspace has already switched, so only the title and unsaved flag are refreshed and
    /// nothing is loaded.
    /// </summary>
    private async Task WorkspaceChanged(ChangeEditorWorkspaceData? instruction)
    {
        if (instruction is null)
            return;
        // fetch information from instruction
        var page = instruction.Page;
        if (page is null)
            return;
        UpdateWorkspaceTitle(page);
        await Task.CompletedTask;
    }

    /// <summary>
    /// EditorHasUnsavedContent follows the shown page's own flag. For example, switching to a saved
    /// page clears the indicator even while another page is still listed in _UnsavedPages.
    /// </summary>
    private void UpdateWorkspaceTitle(EditorPage? page = null)
    {
        if (page is null) return;
        WorkspaceTitle = page.PageHeader;
        EditorHasUnsavedContent = page.HasUnsavedChanges;
    }

    /// <summary>
    /// The editor flag is set even when there is no current page. The page itself is flagged and
    /// queued at most once.
    /// </summary>
    private async Task SetCurrentWorkspaceToUnsaved()
    {
        EditorHasUnsavedContent = true;
        var currentPage = CurrentPage;
        if (currentPage is null) return;
        currentPage.HasUnsavedChanges = true;
        
        if (_UnsavedPages.Contains(currentPage)) return;
        _UnsavedPages.Add(currentPage);
        await Task.CompletedTask;
    }

    #endregion

    #region ready editor/ edit command call

    /// <summary>
    /// Clearing CurrentConfiguration means a configuration left from the previous definition is not
    /// shown until ApplyUserStateConfiguration sets one again.
    /// </summary>
    private async Task GetCurrentSimulationDefinitionDetails(SimulationDefinitionDTO definition)
    {
        CurrentDefinitionID = definition.ID;
        CurrentDefinitionIdentifier = definition.Identifier;
        CurrentDefinitionDescription = definition.Description;
        CurrentConfiguration = null;
        await Task.CompletedTask;
    }

    /// <summary>
    /// Resets the editor to its standard environment by removing all loaded pages and deleting their workspaces
    /// </summary>
    /// <returns></returns>
    private async Task ResetEditorEnvironment()
    {
        // Order: workspaces are cleaned, active pages are cleared through a message on the
        // dispatcher, every page is removed through the page service, and finally listeners are
        // told the page list changed.
        _EditorWorkspaceService.CleanWorkspace();
        await _DispatcherService.InvokeAsync(() => Messenger.Send<ClearActivePagesMessage>());
        if (_PageService is not null && _PageService.AvailablePages is not null)
        {
            // Iterates over a copy, so RemovePage can change AvailablePages without invalidating
            // the loop.
            foreach (var page in _PageService.AvailablePages.ToList())
            {
                await _PageService.RemovePage(page);
            }

            // Clearing afterwards empties the collection even if the service left pages in it, and
            // it runs on the dispatcher like the message above.
            await _DispatcherService.InvokeAsync(() => _PageService.AvailablePages.Clear());
        }

        Messenger.Send(new AvailablePagesUpdatedMessage(true));
    }

    private EditorItemCache? GetItemCache(EditorPage page) => _EditorWorkspaceService.GetItemCache(page);

    [RelayCommand]
    private async Task InitialiseEditorLandingPage()
    {
        // The finally block turns the busy indicator off on every exit, including the early return
        // after a failed add and any exception.
        try
        {
            // show busy indicator
            await SendBusyAsync(true, "Fetching editor pages");
            // Pages are fetched from the database only when the ids differ. Called from
            // OnNavigation they are equal, because InitialiseEditor has just set the cached id.
            if (CurrentDefinitionID != _MacroEditorCacheService.CachedSimulationID)
            {
                // no page was previously loaded, load pages from database for current definition
                await _PageService.LoadPages(true);
            }

            // open the first page
            var pageToLoad = _PageService.AvailablePages.FirstOrDefault();
            // With no pages at all, a "Landing page" with an empty description is created and
            // added. If the add fails, the error is shown and nothing is opened.
            if (pageToLoad is null)
            {
                // create new landing page
                pageToLoad = EditorPage.Create("Landing page", "");
                var added = await _PageService.AddPage(pageToLoad);
                if (!added)
                {
                    await ShowErrorAsync("Failed to load landing page");
                    return;
                }
            }

            // The result of LoadPage is not checked; it is true for any non-null page.
            await LoadPage(pageToLoad);
            UpdateWorkspaceTitle(pageToLoad);
            AddToActivityLog($"Workspace context is now page {pageToLoad.PageHeader}");
        }
        finally
        {
            await SendBusyAsync(false, "");
        }
    }


    [RelayCommand]
    private async Task ReloadEditorLandingPage()
    {
        // Same steps as InitialiseEditorLandingPage but never loads from the database. It is used
        // when the cache already holds this definition.
        try
        {
            // show busy indicator
            await SendBusyAsync(true, "Fetching editor pages");
            // open the first page
            var pageToLoad = _PageService.AvailablePages.FirstOrDefault();
            if (pageToLoad is null)
            {
                // create new landing page
                pageToLoad = EditorPage.Create("Landing page", "");
                var added = await _PageService.AddPage(pageToLoad);
                if (!added)
                {
                    await ShowErrorAsync("Failed to load landing page");
                    return;
                }
            }

            await LoadPage(pageToLoad);
            UpdateWorkspaceTitle(pageToLoad);
            AddToActivityLog($"Workspace context is now page {pageToLoad.PageHeader}");
        }
        finally
        {
            await SendBusyAsync(false, "");
        }
    }

    [RelayCommand]
    private async Task OpenPageFlyout()
    {
        // Shortcut for the Pages flyout.
        await OpenItemFlyout(EditorItemFlyoutMenuType.Pages);
    }

    [RelayCommand]
    private async Task OpenItemFlyout(EditorItemFlyoutMenuType menuType)
    {
        // The flyout itself is opened by whoever handles the message; the command finishes as soon
        // as the message is sent.
        Messenger.Send(new OpenEditorItemFlyoutMessage(menuType, true));
        await Task.CompletedTask;
    }

    #endregion

    #region load sim & sim helper

    /// <summary>
    /// Tries to load the simulation with the given <paramref name="simulationId"/>
    /// </summary>
    /// <param name="simulationId"></param>
    /// <returns></returns>
    protected async Task<SimulationDefinitionDTO?> LoadSimulation(Guid simulationId)
    {
        // A progress notification is shown first and closed in each Match branch: on success with
        // the identifier, and otherwise with a failure text plus an information or error message
        // naming the simulation id.
        var loadingMessageController = await ShowIndeterminedProgressAsync(Resources.Resources.Loading_InProgress_Header, Resources.Resources.SimulationDefinition_Toast_Loading_Start);
        // loadPages true asks for the page content too, which InitialiseEditor later reads from
        // definition.Pages.
        var response = await ApiService.SimulationDefinitions.GetSimulationDefinitionByID(simulationId, loadPages: true);
        await response.Match(
            success =>
            {
                loadingMessageController.SetFinished(true, Resources.Resources.SimulationDefinition_Toast_Loading_Success + "\n" + success.Value.Identifier, Resources.Resources.Loading_Finished_Success_Header);
                return Task.CompletedTask;
            },
            noContent =>
            {
                loadingMessageController.SetFinished(false, Resources.Resources.SimulationDefinition_Toast_Loading_Failure, Resources.Resources.Loading_Finished_Failure_Header);
                return ShowInformationAsync(noContent.Message, noContent);
            },
            error =>
            {
                loadingMessageController.SetFinished(false, Resources.Resources.SimulationDefinition_Toast_Loading_Failure, Resources.Resources.Loading_Finished_Failure_Header);
                return ShowErrorAsync($"{Resources.Resources.SimulationDefinition_Toast_Error_ErrorWhileFetching}\n{simulationId}", error);
            });
        // T0 is the success case handled first in Match; the no-content and error cases both yield
        // null.
        return response.IsT0
            ? response.AsT0.Value
            : null;
    }

    protected async Task UpdateRecentProject(Guid simulationId, string? configIdentifier)
    {
        var project = new RecentProject()
        {
            SimulationId = simulationId,
            ConfigurationIdentifier = configIdentifier
        };
        // The record holds the simulation id and the given configuration identifier.
        await _StorageService.StoreRecentProject(project);
    }
    #endregion

    #region page command receiver

    async Task IMacroEditorCommandReceiver.Save()
    {
    	// Explicit interface members are reachable only through IMacroEditorCommandReceiver and
    	// forward to private methods. Save runs the full API save in ApplyChanges, not the
    	// SaveEditor message.
    	await ApplyChanges();
    }

    async Task IMacroEditorCommandReceiver.AddPage(EditorPage page)
    {
        await AddNewPage(page);
    }

    async Task IMacroEditorCommandReceiver.RemovePage(EditorPage page)
    {
        await RemovePage(page);
    }

    async Task IMacroEditorCommandReceiver.UpdatePageProperties(EditorPage page)
    {
        await UpdatePageProperties(page);
    }

    async Task IMacroEditorCommandReceiver.ChangeWorkspace(ChangeEditorWorkspaceData instruction)
    {
        await ChangeWorkspace(instruction);
    }

    async Task IMacroEditorCommandReceiver.WorkspaceChanged(ChangeEditorWorkspaceData instruction)
    {
        await WorkspaceChanged(instruction);
    }

    async Task IMacroEditorCommandReceiver.EditorItemCacheUpdated()
    {
        // Any item cache change marks the current page and the editor as unsaved.
        await SetCurrentWorkspaceToUnsaved();
    }

    async Task IMacroEditorCommandReceiver.CheckCachesInSync()
    {
        await CheckForSyncIssues();
    }

    async Task IMacroEditorCommandReceiver.CheckForIssues()
    {
        await CheckForIssuesAndSetStatus();
    }

    /// <summary>
    /// The task is returned directly because CheckIssuesForPage completes synchronously.
    /// </summary>
    Task IMacroEditorCommandReceiver.ShowIssuesForPage(EditorPage page) => CheckIssuesForPage(page);

    async Task IMacroEditorCommandReceiver.ClearPage(EditorPageWrapper wrapper)
    {
        await ClearPageContent(wrapper);
    }

    async Task IMacroEditorCommandReceiver.ExportPage(EditorPage page)
    {
        await ExportPageConfiguration(page);
    }

    async Task IMacroEditorCommandReceiver.ExportAllPages()
    {
        await ExportAllPageConfiguration();
    }

    async Task IMacroEditorCommandReceiver.ImportPage()
    {
        await ImportPageConfiguration();
    }

    async Task IMacroEditorCommandReceiver.ReloadPage(EditorPageWrapper wrapper)
    {
        await ReloadPageIfNecessary(wrapper);
    }

    private async Task ImportPageConfiguration()
    {
        // Pending changes are saved before importing so the import starts from a saved state.
        if (EditorHasUnsavedContent)
        {
            // make sure everything is saved and clean before performing an import
            await SaveAll();
        }

        var syncService = _PageSynchronisationService;
        // Missing variables from the import are created in this cache, taken from the
        // synchronisation service's own manager.
        var cache = syncService.ServiceManager.CacheService;
        var import = syncService.Import;

        // request the file location of the file from the user
        var fileLocation = await AskUserForExportPageFileLocation();
        if (fileLocation is null)
        {
            return;
        }

        // get the page export from the given location, this validates the file 
        var success = import.TryLoadingPageExportFile(fileLocation, out var pageExport);
        // The import aborts with a warning if loading fails or either the item cache or the page
        // information is missing.
        if (!success || pageExport is null || pageExport.ItemCache is null || pageExport.PageInformation is null)
        {
            await ShowWarningAsync("Could not load export, see log files for more information");
            return;
        }

        var itemCache = pageExport.ItemCache;
        var pageInfo = pageExport.PageInformation;
        // The rest of the import runs only when the import overview invokes this command with an
        // accepted result; a null or rejected result ends silently.
        var finishImportCommand = new AsyncRelayCommand<PageImportResult?>(async importResult =>
        {
            if (importResult is null) return;
            if (!importResult.ImportAccepted)
            {
                return;
            }

            // Missing variables are added before UpdateCacheForImport runs on the imported item
            // cache.
            CreateMissingDKsIfNecessary(cache, importResult);
            import.UpdateCacheForImport(itemCache);
            // A blank or cancelled name aborts after the variables and cache have already been
            // updated.
            var pageName = await AskForPageName(pageInfo.Name);
            if (string.IsNullOrWhiteSpace(pageName))
            {
                await ShowWarningAsync("No valid name for page provided");
                return;
            }

            // create a new page from the given information and the item cache from the import process
            var editorPage = EditorPage.Create(pageName, pageInfo.Description);
            // The page takes the imported item cache directly, so its content comes from the file
            // rather than the database. Duplicate checks are skipped because AskForPageName
            // already rejects names in use.
            editorPage.LoadedCache = itemCache;
            var pageWasAdded = await AddNewPage(editorPage, true);
            // Adding the page can set the unsaved flag, so a second save follows.
            if (EditorHasUnsavedContent)
            {
                await SaveAll();
            }

            if (pageWasAdded)
                await ShowSuccessAsync("Import complete");
        });
        // The import overview receives both the export and the finishing command; this method
        // returns as soon as the message is sent.
        var message = new OpenPageImportOverviewMessage(pageExport, finishImportCommand);
        Messenger.Send(message);
    }

    /// <summary>
    /// Repeats the prompt until the name is non-blank and matches no existing page header. T1 or T2
    /// results end the loop with null. Example: with suggestion "Main" and an existing page "main",
    /// accepting the suggestion shows the dialog again after 250 ms.
    /// </summary>
    private async Task<string?> AskForPageName(string? suggestion)
    {
        string? pageName = suggestion;
        var showUserDialog = true;
        while (showUserDialog)
        {
            // Each retry offers the original suggestion, not the text the user last typed.
            var dialogResult = await Dialogs.SendUserInputRequest("Please enter a page name", "Enter name", suggestion);
            if (dialogResult.TryPickT0(out pageName, out var _))
            {
                showUserDialog = string.IsNullOrWhiteSpace(pageName) || PageWithNameExists(pageName);
                await Task.Delay(250);
            }
            else
            {
                if (dialogResult.IsT1) return null;
                if (dialogResult.IsT2) return null;
            }
        }
        return pageName;
    }

    private bool PageWithNameExists(string name)
    {
        // The comparison ignores case, so "Page 1" and "page 1" count as the same name.
        return _PageService.AvailablePages.Any(x => x.PageHeader.Equals(name, StringComparison.InvariantCultureIgnoreCase));
    }

    private void CreateMissingDKsIfNecessary(ICacheService cache, PageImportResult importResult)
    {
        // DistinctBy keeps the first variable per sName, so duplicate names already in the cache
        // do not make ToDictionary throw.
        var existingDataKonfigs = cache.DataKonfigs
            .DistinctBy(x => x.sName)
            .ToDictionary(x => x.sName);
        foreach (var variable in importResult.VariablesToCreate)
        {
            var variableName = variable.VariableName;
            if (existingDataKonfigs.ContainsKey(variableName))
            {
                continue;
            }

            // A new variable takes the name and value type requested by the import result.
            var dataKonfig = new clsDataKonfig()
            {
                sName = variable.VariableName,
                valuetyp = variable.VariableType
            };
            cache.DataKonfigs.Add(dataKonfig);
        }
        // Sent once after the loop, with collectionWasUpdated false.
        cache.SendAvailableDataKonfigsUpdateNotification(false);
    }

    private async Task ExportPageConfiguration(EditorPage? item)
    {
        if (item is null)
            return;
        // Pending changes are saved first so the export reflects stored content.
        if (EditorHasUnsavedContent)
        {
            await SaveAll();
        }

        var export = _PageSynchronisationService.Export;
        var directoryPath = await AskUserForExportStorageLocation();
        if (directoryPath is null)
            return;
        // The file name defaults to a suggestion derived from the page; a cancelled name dialog
        // aborts the export.
        var suggestion = export.GeneratePageHeaderFileNameSuggestion(item);
        var filename = await GetUserInput("Please enter a file name for the export file", "Enter file name", suggestion);
        if (filename is null)
            return;
        var shouldOverwrite = false;
        var doesAnyFileAlreadyExist = export.DoesPageExportAlreadyExist(item, directoryPath, filename);
        // If a target file exists, Cancel and No both abort. Only Yes continues, with overwrite
        // set to true.
        if (doesAnyFileAlreadyExist)
        {
            var userInput = await Dialogs.SendYesNoCancelRequest(
                "A file already exists",
                "Overwrite the already existing file ?",
                "",
                YesNoCancelDialogButtonFocus.Negative,
                iconKind: DialogIconKind.Warning);
            if (userInput.Result == YesNoCancelDialogResult.Cancel)
                return;
            if (userInput.Result == YesNoCancelDialogResult.No)
                return;
            shouldOverwrite = userInput.Result == YesNoCancelDialogResult.Yes;
        }

        var result = await export.ExportPageConfiguration(item, directoryPath, filename, shouldOverwrite);
        if (result)
        {
            await ShowSuccessAsync("Export complete");
        }
        else
        {
            await ShowWarningAsync("Could not export page, see log files for more information");
        }
        await Task.CompletedTask;
    }

    private async Task ExportAllPageConfiguration()
    {
        // Nothing is done when there are no pages. The directory is requested before saving, so
        // cancelling it saves nothing.
        if (AvailablePages.Count == 0)
            return;
        var directoryPath = await AskUserForExportStorageLocation();
        if (directoryPath is null)
            return;
        if (EditorHasUnsavedContent)
        {
            await SaveAll();
        }

        var export = _PageSynchronisationService.Export;
        var shouldOverwrite = false;
        var doesAnyFileAlreadyExist = export.DoesPageExportAlreadyExist(AvailablePages.ToList(), directoryPath);
        // Unlike the single-page export, No continues with overwrite false; only Cancel aborts.
        // Existing files are then left to the export service.
        if (doesAnyFileAlreadyExist)
        {
            var userInput = await Dialogs.SendYesNoCancelRequest(
                "A file already exists",
                "Overwrite the already existing file ?",
                "",
                YesNoCancelDialogButtonFocus.Negative,
                iconKind: DialogIconKind.Warning);
            if (userInput.Result == YesNoCancelDialogResult.Cancel)
                return;
            shouldOverwrite = userInput.Result == YesNoCancelDialogResult.Yes;
        }

        // Every available page is exported in one call. A false result means at least one page
        // failed, as the warning says.
        if (await export.ExportPageConfiguration(AvailablePages.ToList(), directoryPath, shouldOverwrite))
        {
            await ShowSuccessAsync("Export complete");
        }
        else
        {
            await ShowWarningAsync("Export of one or more pages failed, see log files for more information");
        }
        await Task.CompletedTask;
    }

    private async Task<string?> AskUserForExportStorageLocation()
    {
        // The directory dialog starts at the last chosen export location. Any result other than
        // T0, or an empty path list, yields null.
        var dialogResult = Dialogs.SendDirectoryPathRequest(false, _LastExportStorageLocation);
        if (!dialogResult.TryPickT0(out var pathList, out var _))
        {
            return null;
        }

        if (pathList is null || pathList.Count == 0)
        {
            return null;
        }

        await Task.CompletedTask;
        // Only the first selected path is used, and it is remembered for the next export.
        var resultPath = pathList[0];
        _LastExportStorageLocation = resultPath;
        return resultPath;
    }

    private async Task<string?> AskUserForExportPageFileLocation()
    {
        // Requests one file under the pageexport filter. No start location is passed, so nothing
        // is remembered between imports.
        var dialogResult = Dialogs.SendFilePathRequest("SiMon page file (*.pageexport)||All files (*.*)|(*.*)", false, null);
        if (!dialogResult.TryPickT0(out var pathList, out var _))
        {
            return null;
        }

        if (pathList is null || pathList.Count == 0)
        {
            return null;
        }

        await Task.CompletedTask;
        var resultPath = pathList[0];
        return resultPath;
    }

    /// <summary>
    /// Asks the user to enter a string value
    /// </summary>
    /// <param name="message">The message shown in the dialog</param>
    /// <param name="title">The title of the dialog</param>
    /// <param name="suggestion">The initial value</param>
    /// <returns>The user-entered string</returns>
    private async Task<string?> GetUserInput(string message, string title, string suggestion)
    {
        var dialogResult = await Dialogs.SendUserInputRequest(message, title, suggestion);
        // Every dialog result other than T0 becomes null, and callers treat null as cancellation.
        if (!dialogResult.TryPickT0(out var input, out var _))
        {
            return null;
        }

        return input;
    }

    private async Task CheckForSyncIssues()
    {
        // Only a null result is reported. A non-null result is not examined further here.
        var result = await _EditorItemFinderService.FindLocations();
        if (result is null)
        {
            await ShowWarningAsync("Issue while evaluating locations");
            return;
        }
    }

    private async Task CheckForIssuesAndSetStatus()
    {
        // set any issues, we only scan pages for configuration related fails, not for validation related fails
        AnyConfigIssues = await CheckPageIssues();
        if (AnyConfigIssues)
        {
            await ShowWarningAsync("There are some issues with the configuration. Pages with issues are highlighted.");
        }
    }

    private async Task<bool> CheckPageIssues()
    {
        bool anyIssuesFound = false;
        var pages = _PageService.AvailablePages;
        if (pages is not null)
        {
            // Each page is loaded if needed, evaluated, and flagged. Pages still without a cache
            // after loading are skipped and keep their previous HasIssues value.
            foreach (var page in pages)
            {
                var pageItemCache = page.LoadedCache;
                if (pageItemCache is null)
                    // make sure the page is loaded 
                    await _PageService.LoadPageContent(page);
                pageItemCache = page.LoadedCache;
                if (pageItemCache is null)
                {
                    continue;
                }

                bool pageHasIssues = new EditorResultEvaluator(_SimonCache, new EditorItemCacheManager(pageItemCache)).GetIssues().Count > 0;
                page.HasIssues = pageHasIssues;
                // The |= keeps the result true once any page has reported issues.
                anyIssuesFound |= pageHasIssues;
            }
        }

        return anyIssuesFound;
    }

    private Task CheckIssuesForPage(EditorPage? item)
    {
        // The analysis window opens only for pages whose content is loaded; otherwise nothing
        // happens.
        if (item is null)
            return Task.CompletedTask;
        var pageCache = item.LoadedCache;
        if (pageCache is null)
            return Task.CompletedTask;
        Messenger.Send(new OpenCacheAnalysisWindowMessage(pageCache, EditorCacheAnalysisViews.Issues));
        return Task.CompletedTask;
    }
    #endregion

    #region page helper
    private async Task<bool> AddNewPage(EditorPage? item, bool isAlreadyCheckedForDuplicates = false)
    {
        if (item is null)
            return false;
        // The activity log records the page even when the add failed; callers receive the result.
        var added = await _PageService.AddPage(item, isAlreadyCheckedForDuplicates);
        var pageName = item.PageHeader;
        AddToActivityLog($"Added new page {pageName}");
        return added;
    }

    private async Task<bool> LoadPage(EditorPage? page, bool forceReload = false, IEditorWorkspaceManager? workspaceManager = null)
    {
        if (page is null)
            return false;
        // A forced reload replaces LoadedCache with the content fetched from the page service.
        if (forceReload)
        {
            // will fetch item cache from database
            page.LoadedCache = await _PageService.LoadPageContent(page, reloadIfLoadedAlready: true);
        }

        // Missing model ids are checked before the workspace opens, so any ids found are assigned
        // first.
        CheckPageForMissingSimulationIds(page);
        var progress = GetActivityLogProgress();
        // The workspace manager may be null when the call does not come from ChangeWorkspace.
        Messenger.Send(new OpenWorkspaceForEditorPageMessage(EditorPageWrapper.FromPage(page), workspaceManager, progress));
        
        return true;
    }

    private async Task RemovePage(EditorPage? page)
    {
        if (page is null)
            return;
        var result = await Dialogs.SendYesNoCancelRequest(
            "Are you sure?",
            "Do you really want to delete this page?",
            "ClientConstants.DialogIds.YesNoDialogs.DeleteEditorPage",
            YesNoCancelDialogButtonFocus.Negative,
            iconKind: DialogIconKind.Error);
        // Only an explicit Yes removes the page; No, Cancel or a null result leave everything
        // unchanged.
        if (result is null || result.Result != YesNoCancelDialogResult.Yes)
        {
            // we cancelled or aborted the procedure
            return;
        }

        // The page is taken out of the unsaved list first, then removed through the service. The
        // editor is then flagged unsaved.
        if (_UnsavedPages.Contains(page))
            _UnsavedPages.Remove(page);
        await _PageService.RemovePage(page);
        AddToActivityLog($"Removed page {page.PageHeader}");
        EditorHasUnsavedContent = true;
    }

    private async Task ReloadPageIfNecessary(EditorPageWrapper? pageWrapper)
    {
        if (pageWrapper is null)
            return;
        bool pageNeedsToBeReloaded = false;
        EditorPage page = pageWrapper.Page;
        // Only the current page, compared with ==, triggers a reload; other pages are left alone.
        if (CurrentPage == page)
            pageNeedsToBeReloaded = true;
        if (pageNeedsToBeReloaded)
        {
            await ReloadCurrentPage();
        }
    }

    private async Task ReloadCurrentPage()
    {
        var page = CurrentPage;
        if (page is null)
            return;
        // Forces a fresh load, replacing the page's LoadedCache with the content from the page
        // service.
        await LoadPage(page, forceReload: true);
    }

    /// <summary>
    /// Clears any content on the given page
    /// </summary>
    /// <param name="pageWrapper"></param>
    /// <returns></returns>
    private async Task ClearPageContent(EditorPageWrapper? pageWrapper)
    {
        if (pageWrapper is null) return;
        // Only an explicit Yes clears the page.
        var result = await Dialogs.SendYesNoCancelRequest(
            "Clear page?",
            "Are you sure you want to clear all elements on the current page?",
            "ClientConstants.DialogIds.YesNoDialogs.ClearEditorPageContent",
            YesNoCancelDialogButtonFocus.Negative,
            iconKind: DialogIconKind.Warning);
        if (result is null || result.Result != YesNoCancelDialogResult.Yes)
        {
            // we cancelled or aborted the procedure
            return;
        }

        var page = pageWrapper.Page;
        // Clear the workspace content
        var pageCache = GetItemCache(page);
        if (pageCache is null) return;
        // RemoveAllItems works on the workspace's item cache for the page. If there is no
        // workspace cache, nothing is cleared or reloaded.
        var controller = new EditorItemCacheManager(pageCache);
        controller.RemoveAllItems();
        await ReloadPageIfNecessary(pageWrapper);
    }

    private async Task UpdatePageProperties(EditorPage? item)
    {
        if (item is null)
            return;
        var currentPage = CurrentPage;
        // Properties are saved only for the page currently shown.
        if (currentPage is null || item != currentPage)
            return;
        // update the current workspace title 
        UpdateWorkspaceTitle(item);
        await _PageService.UpdatePageProperties(item);
        AddToActivityLog($"Page properties for page {currentPage.PageHeader} have been updated");
        await ShowSuccessAsync("Changes have been saved");
    }

    private void CheckPageForMissingSimulationIds(EditorPage? page)
    {
        // Pages without loaded content are not checked.
        if (page is null || page.LoadedCache is null)
            return;
        var item = page.LoadedCache;
        // The result is treated as never null. Missing macros and variables are only traced as
        // warnings, not shown to the user.
        var finderResult = _ModelIdFinderService.TryFindMissingModelIds(page)!;
        if (!finderResult.HasMissingItems())
            return;
        if (finderResult.HasMissingMacros())
        {
            var missingMacros = finderResult.GetMissingMacros()!;
            foreach (var item1 in missingMacros)
            {
                Trace.TraceWarning($"Could not find model-id for macro item {item1.MacroSName}");
            }
        }

        if (finderResult.HasMissingDataKonfigs())
        {
            var missingDataKonfigs = finderResult.GetMissingDataKonfigs()!;
            foreach (var item1 in missingDataKonfigs)
            {
                Trace.TraceWarning($"Could not find model-id for datakonfig item {item1.DataKonfig}");
            }
        }

        // When ids were found and assigned, the cache announces the change so its listeners pick
        // up the new ids.
        if (finderResult.FoundAndAssignedModelIds())
        {
            item.NotifyContentUpdated();
        }
    }

    #endregion page helper

    #region save

    /// <summary>
    /// Applies changes to the definition by performing all required tasks to make such an update
    /// </summary>
    /// <returns></returns>
    private async Task ApplyChanges()
    {
        // An empty id or a blank identifier stops the save with a warning before any API call. A
        // missing description is replaced by "No description set".
        var id = CurrentDefinitionID;
        var name = CurrentDefinitionIdentifier;
        var description = CurrentDefinitionDescription ?? "No description set";

        if (id == Guid.Empty)
        {
            await ShowWarningAsync("Couldn´t save definition due to faulty ID");
            return;
        }

        if (string.IsNullOrWhiteSpace(name))
        {
            await ShowWarningAsync("Couldn´t save definition due to missing identifier");
            return;
        }

        ProgressNotificationController? savingMessageController = null;
        try
        {
            // show a busy indicator, ShowIndeterminedProgressAsync does this automatically
            savingMessageController = await ShowIndeterminedProgressAsync(Resources.Resources.Saving_InProgress_Header, Resources.Resources.SimulationDefinition_Toast_Saving_Start);
            // The progress notification is handed to each step so that a step can hide it.
            var informationItem = new CurrentDefinitionInformation(id, name, description);
            var definitionSaved = await SaveCurrentDefinition(informationItem, savingMessageController);
            // Returning here still runs the finally block, so tracking data and histories are
            // cleared even when the definition was not saved.
            if (!definitionSaved) return;
            // The result is not checked, so page histories and the recent project are updated even
            // if the configuration step fails.
            await UpdateConfigurationAfterSave(savingMessageController);
            // update edit history to most resent version
            await UpdatePageHistory(savingMessageController);
            // send storing event for recent projects
            var project = new RecentProject()
            {
                SimulationId = id,
                ConfigurationIdentifier = "Default"
            };
            // The recent project is stored with the fixed configuration identifier "Default".
            await _StorageService.StoreRecentProject(project);

            // hide the busy indicator
            savingMessageController.HideNotification();
        }
        catch (Exception ex)
        {
            savingMessageController?.HideNotification();
            await ShowErrorAsync("Error when saving simulation: " + name + "\n\n" + ex.Message);
            _Logger.LogError(ex,"Error when saving simulation: " + name);
        }
        finally
        {
            // clear flags for all pages
            _PageService.ActivityTrackingDictionary.Clear();
            // Both sets of data are cleared on every exit, after success, failure or exception.
            _HistoryService.ClearHistories();
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Stores or updates the current definition
    /// </summary>
    /// <param name="definitionInformation"></param>
    /// <returns></returns>
    private async Task<bool> SaveCurrentDefinition(CurrentDefinitionInformation definitionInformation, ProgressNotificationController? savingMessageController)
    {
        // The location text is written into the validation log to identify where validation ran.
        string location = "Saving process: after parsing editor pages and converting them to dtos";
        var currentPages = _PageService.AvailablePages.ToList();
        List<EditorPageDto> pagesDTO = [];
        foreach (var item in currentPages)
        {
            // A page whose conversion yields null is left out of the update.
            var pageDTO = ParseEditorPageToPageDTO(item);
            if (pageDTO is null)
            {
                continue;
            }

            // Validation only logs and warns; the page is sent to the API whatever the result.
            ValidateEditorPageContent(pageDTO, location);
            pagesDTO.Add(pageDTO);
        }

        var (id, name, description) = definitionInformation;
        var simulationDefinition = new SimulationDefinitionForUpdateDTO(
            ID: id,
            Identifier: name,
            Description: description,
            Pages: pagesDTO);
        
        // The definition update replaces the pages with the list built above.
        return await SaveDefinition(simulationDefinition, savingMessageController);
    }

    private async Task<bool> UpdateConfigurationAfterSave(ProgressNotificationController savingMessageController)
    {
        // Without stored configuration the user sees an error and the unsaved flag stays set.
        var configStorage = _UserStateService.ConfigurationStorage;
        if (configStorage is null)
        {
            savingMessageController.HideNotification();
            await ShowErrorAsync("Currently stored configuration does not exist");
            return false;
        }

        savingMessageController.UpdateNotificationMessage(Resources.Resources.SimulationDefinition_Toast_Saving_Start);
        var configId = _UserStateService.ConfigurationId;
        var definitionId = _UserStateService.SelectedSimulationId;
        // The configuration is fetched for the selected simulation and configuration ids, placed
        // in the user state, then saved. The unsaved flag clears only if every step succeeds.
        var apiConfig = await _DefinitionConfigurationService.GetConfiguration(definitionId, configId);
        if (apiConfig is null)
            return false;
        _UserStateService.UpdateCurrentConfiguration(apiConfig);
        var configSaved = await _DefinitionConfigurationService.SaveUserStateConfiguration();
        if (!configSaved)
            return false;
        EditorHasUnsavedContent = false;
        return true;
    }

    private async Task<bool> UpdatePageHistory(ProgressNotificationController? savingMessageController)
    {
        var pages = _PageService.AvailablePages;
        // Pages without an active workspace are traced and skipped. The method returns true
        // whatever happened.
        foreach (var page in pages)
        {
            var workspace = _EditorWorkspaceService.GetWorkspace(page);
            if (workspace is null)
            {
                Trace.TraceInformation($"Found no active workspace for page '{page.PageHeader}'");
                continue;
            }
            await _HistoryService.SaveHistory(page, workspace);
        }
        return true;
    }
    
    /// <summary>
    /// Saves the given definition
    /// </summary>
    /// <param name="definition">The definition to save.</param>
    /// <returns>bool</returns>
    private async Task<bool> SaveDefinition(SimulationDefinitionForUpdateDTO definition, ProgressNotificationController? savingMessageController)
    {
        bool savedSuccessfully = false;
        
        // Switch runs the matching branch synchronously, so the local flag is final by the time it
        // is returned.
        var upsertResult = await ApiService.SimulationDefinitions.Update(definition);
        upsertResult.Switch(
            success =>
            {
                savingMessageController.HideNotification();
                EditorHasUnsavedContent = false;
                ShowSuccess(Resources.Resources.SimulationDefinition_Toast_Success_SavedEntry + "\n" + definition.Identifier);
                // After a successful update the resource cache refreshes its simulation
                // definitions.
                _ResourceCacheService.UpdateSimulationDefinitions();
                savedSuccessfully = true;
            },
            error =>
            {
                savingMessageController.HideNotification();
                var errorData = error.Value;
                // A missing or blank error message falls back to a text that names only the
                // definition.
                if (errorData is null || string.IsNullOrWhiteSpace(errorData.Message))
                    ShowError("Error when saving definition '" + definition.Identifier + "'");
                else
                    ShowError("Error when saving definition '" + definition.Identifier + "'\n\n" + error.Value.Message);
            });
        return savedSuccessfully;
    }

    private EditorPageDto? ParseEditorPageToPageDTO(EditorPage item)
    {
        // A page whose content is not loaded becomes a DTO with only id, header and description
        // and a null cache.
        if (item.LoadedCache is null)
            return new EditorPageDto(item.PageId, item.PageHeader, item.PageDescription, null);
        var macroItemData = item.LoadedCache.MacroData;
        var macros = macroItemData.Values.ToList();
        // Each item dictionary's values are mapped to DTO lists with AutoMapper; layers use their
        // own ToDto extension instead.
        var macroDtos = _MapService.Map<List<MacroItemDTO>>(macros);

        var connectionData = item.LoadedCache.ConnectionData;
        var connections = connectionData.Values.ToList();
        var converterConnectionDtos = _MapService.Map<List<ConnectionItemDTO>>(connections);

        var annotationData = item.LoadedCache.AnnotationData;
        var annotations = annotationData.Values.ToList();
        var annotationDtos = _MapService.Map<List<AnnotationItemDTO>>(annotations);

        var dataKonfigData = item.LoadedCache.DataKonfigData;
        var dataKonfigs = dataKonfigData.Values.ToList();
        var dataKonfigDtos = _MapService.Map<List<DataKonfigItemDTO>>(dataKonfigs);

        var inputOutputData = item.LoadedCache.ExtendedConnectionData;
        var inputOutputs = inputOutputData.Values.ToList();
        var inputOutputDtos = _MapService.Map<List<ExtendedConnectionItemDTO>>(inputOutputs);

        var layers = item.LoadedCache.Layers;
        var layerDtos = layers.ToDto();

        var ioData = item.LoadedCache.IOData;
        var ioItems = ioData.Values.ToList();
        var ioDtos = _MapService.Map<List<IOItemDTO>>(ioItems);

        // The constructor's argument order is macros, io items, variables, connections, extended
        // connections, annotations, then layers. This differs from the order of the mapping steps
        // above.
        var cacheDto = new EditorItemCacheDTO(macroDtos, ioDtos, dataKonfigDtos, converterConnectionDtos, inputOutputDtos, annotationDtos, layerDtos);
        var pageWithCache = new EditorPageDto(item.PageId, item.PageHeader, item.PageDescription, cacheDto);
        return pageWithCache;
    }

    private void ValidateEditorPageContent(EditorPageDto dto, string location)
    {
        // Any exception thrown by validation is only traced, so a failure inside the validator
        // cannot stop the save.
        try
        {
            ValidateEditorPageContentUnsafe(dto, location);
        }
        catch (Exception e)
        {
            Trace.TraceError("Exception while trying to validate page: {0}", e);
        }
    }

    private void ValidateEditorPageContentUnsafe(EditorPageDto dto, string location)
    {
        // Expected input and output counts per model are rebuilt from the resource cache on every
        // page validation.
        var expectedIOCount = GetExpectedIOCounts();
        EditorPageDtoValidator validator = new(dto, expectedIOCount);
        var result = validator.Validate();
        if (!result)
        {
            Trace.TraceError("Failed to validate current editor page!");
            // When a debugger is attached, execution stops here on a failed validation.
            if (Debugger.IsAttached)
                Debugger.Break();
            var validationInformation = new ValidationInformation()
            {
                Location = location
            };
            // The validator's findings go to the validation log service, which reports whether a
            // log file was written and where.
            var info = _ValidationLogService.Log(validator, validationInformation);
            var notificationArgs = new TextNotificationArgs()
            {
                DetailsDescription = "Issue details",
                ShowHeader = false
            };
            
            // The details include the log file location only when a file was created; in both
            // cases they contain the issue content.
            if (info.LogFileWasCreated)
            {
                notificationArgs.Details = new TextNotificationDetails(
                    $"Validation of the saved configuration found some issues and a log file was created at the following location: " +
                    $"'{info.FileLocation}'{Environment.NewLine}{Environment.NewLine}Issue content: {Environment.NewLine}{Environment.NewLine}{info.Content}");
            }
            else
            {
                notificationArgs.Details = new TextNotificationDetails(
                    $"Validation of the saved configuration found some issues: {Environment.NewLine}{info.Content}");
                
            }
            // The warning stays on screen until dismissed.
            notificationArgs.HideAutomatically = false;
            
            ShowWarning("Validation of the saved configuration found some issues, see message details for more information", notificationArgs);
        }
    }
    /// <summary>
    /// Parses each model's MetaTemplate and records how many InputDKs and OutputDKs it declares,
    /// keyed by model id.
    /// </summary>
    private Dictionary<Guid, ExpectedIOCount> GetExpectedIOCounts()
    {
        var models = _ResourceCacheService.SimulationModels;
        Dictionary<Guid, ExpectedIOCount> dictionary = new();
        foreach (var (id, model) in models)
        {
            var metaTemplate = model.MetaTemplate;
            clsMacroTemplateMetaDataParser parser = new(metaTemplate, true);
            var metaData = parser.GetFullMetaData();
            dictionary.Add(id, new ExpectedIOCount(id, model.Name, metaData.InputDKs.Count, metaData.OutputDKs.Count));
        }

        return dictionary;
    }
    #endregion

    /// <summary>
    /// Groups id, name and description for SaveCurrentDefinition, which deconstructs it back into
    /// those three values.
    /// </summary>
    private record CurrentDefinitionInformation(Guid Id, string Name, string Description);
}
