/*
 * Drives a dialog that sums up what importing an exported editor page needs. Navigation passes in
 * the export, and any other payload closes the dialog and raises InputCancelled. With an export, a
 * PageExportAnalyser fills four lists and four flags. After each list is refilled, its matching
 * abstract hook runs so a subclass can republish it. Accepting raises InputAccepted with a result
 * that holds the variables to create, then sends a message that closes the local window.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces;
using SiMon_Common.Messages;
using SiMon_Common.ViewModels;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Utility;

namespace TorleLor.Editor.ViewModels
{
    /// <summary>
    /// ViewModel for the PageImportOverview dialog.
    /// </summary>
    public abstract partial class PageImportOverviewViewModel(
        IPageSynchronisationServiceManager serviceManager,
        IMessenger messenger)
        : BaseViewModel(messenger),
          IDialogViewModel<PageImportResult>
    {
        /// <summary>
        /// Each service is read from the manager once, at construction, and kept in these fields.
        /// </summary>
        protected readonly ICacheService _CacheService = serviceManager.CacheService;
        protected readonly ISimulationResourceCacheService _ResourceCacheService = serviceManager.ResourceCacheService;
        protected readonly ILoggingManager _Logger = serviceManager.LoggingManager;
        protected readonly IPageSynchronisationServiceManager _ServiceManager = serviceManager;

        public override string ViewModelTitle => "Page import summary";

        #region Fields

        /// <summary>
        /// Holds the page export data being imported.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(EditorPageInformation))]
        private EditorPageExport? _EditorPageExport;

        #endregion Fields

        #region Properties

        /// <summary>
        /// This is null until an export arrives. The change notification on the export field also
        /// raises one for this property.
        /// </summary>
        public EditorPageInformation? EditorPageInformation => EditorPageExport?.PageInformation;

        /// <summary>
        /// These list instances never change. CollectRequirementInformation swaps their contents in
        /// place, and subclasses learn of it through the update hooks.
        /// </summary>
        protected readonly List<ImportVariable> _ImportVariables = [];
        protected readonly List<ImportFunctionModelGroup> _ImportFunctions = [];
        protected readonly List<MissingVariableModel> _MissingVariableModels = [];
        protected readonly List<MissingFunctionModel> _MissingFunctionModels = [];

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasAnyMissingModels))]
        private bool _HasMissingFunctionModels;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasAnyMissingModels))]
        private bool _HasMissingVariableModels;

        [ObservableProperty]
        private bool _HasMissingVariables;

        /// <summary>
        /// This has no backing field. It stays current in bindings because both missing-model flags
        /// name it in NotifyPropertyChangedFor.
        /// </summary>
        public bool HasAnyMissingModels => HasMissingFunctionModels || HasMissingVariableModels;

        [ObservableProperty]
        private bool _AllRequiredItemsExist;

        #endregion Properties

        #region Events

        public event EventHandler<PageImportResult>? InputAccepted;
        public event EventHandler? InputCancelled;

        #endregion Events

        #region Methods

        #region IDialogViewModel

        public override void OnNavigation(object? payload)
        {
            base.OnNavigation(payload);

            // A null or non-export payload navigates back before the cancel event fires, so no
            // analysis runs.
            if (payload is not EditorPageExport exportInformation)
            {
                NavigateBack();
                InputCancelled?.Invoke(this, EventArgs.Empty);
                return;
            }

            EditorPageExport = exportInformation;

            // Analysis runs on every navigation and replaces the results of any earlier one.
            CollectRequirementInformation();
        }

        /// <summary>
        /// Accepts the input and closes the dialog.
        /// </summary>
        [RelayCommand]
        private async Task AcceptImport()
        {
            // Only variables not yet in the cache are passed on, and only when missing variables
            // were reported. The Where query is deferred, so it reads _ImportVariables when the
            // result is enumerated.
            var variablesToCreate = HasMissingVariables
                ? _ImportVariables.Where(x => !x.ExistsInCache)
                : [];

            var resultItem = new PageImportResult(true, variablesToCreate);

            // Listeners see the result before the message that closes the window is sent.
            InputAccepted?.Invoke(this, resultItem);

            var message = new CloseLocalWindowMessage(resultItem);
            Messenger.Send(message);

            await Task.CompletedTask;
        }

        #endregion IDialogViewModel

        /// <summary>
        /// Each hook runs right after its list is refilled, so an override sees the new contents.
        /// </summary>
        protected abstract void ImportVariablesUpdated();
        protected abstract void ImportFunctionsUpdated();
        protected abstract void MissingFunctionModelsUpdated();
        protected abstract void MissingVariableModelsUpdated();

        [RelayCommand]
        private void CollectRequirementInformation()
        {
            // With no export yet, this returns and leaves the lists and flags as they were.
            if (EditorPageExport is null) return;

            // A new analyser per run means nothing carries over from an earlier analysis.
            var analyser = new PageExportAnalyser(_ServiceManager, EditorPageExport);
            analyser.CollectRequirementInformation();

            _ImportVariables.ReplaceContent(analyser.ImportVariables);
            ImportVariablesUpdated();

            _ImportFunctions.ReplaceContent(analyser.ImportFunctions);
            ImportFunctionsUpdated();

            _MissingVariableModels.ReplaceContent(analyser.MissingVariableModels);
            MissingVariableModelsUpdated();

            _MissingFunctionModels.ReplaceContent(analyser.MissingFunctionModels);
            MissingFunctionModelsUpdated();

            // The flags are set after all four lists and hooks. Handlers reacting to them
            // therefore see filled lists, and the first two also raise HasAnyMissingModels.
            HasMissingVariableModels = analyser.HasMissingVariableModels;
            HasMissingFunctionModels = analyser.HasMissingFunctionModels;
            HasMissingVariables = analyser.HasMissingVariables;
            AllRequiredItemsExist = analyser.AllRequiredItemsExist;
        }

        #endregion Methods
    }
}
