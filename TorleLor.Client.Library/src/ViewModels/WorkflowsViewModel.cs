/*
 * Loads the English workflow group from a workflow service into a bindable collection and tracks
 * the selected workflow. Navigating to the view triggers a refresh, which can also run as the
 * generated UpdateWorkflowsCommand. A refresh clears the list, asks the service to update, and
 * then copies the workflows stored under the "en" key.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using System.Collections.ObjectModel;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class WorkflowsViewModel : SimulationClientBaseViewModel
    {
        readonly IWorkflowService _WorkflowService;

        [ObservableProperty]
        ObservableCollection<Workflow> _CurrentWorkflows = new ObservableCollection<Workflow>();

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(WorkflowIsSelected))]
        Workflow? _SelectedWorkflow;

        [ObservableProperty]
        string _CurrentWorkflowFile = string.Empty;

        [ObservableProperty]
        bool _ShowSelection = true;
        /// <summary>
        /// Data
        /// </summary>
        public bool WorkflowIsSelected => SelectedWorkflow is not null;

        /// <summary>
        /// TitleData
        /// </summary>
        public override string ViewModelTitle => "Workflows";

        /// <summary>
        /// Construction
        /// </summary>
        public WorkflowsViewModel(IWorkflowService workflowService,
            ISimulationApiService apiService,
            ISettingsService settingsService,
            IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
        {
            _WorkflowService = workflowService;
        }

        /// <summary>
        /// The void override lets the refresh run after the base call without the caller awaiting
        /// it.
        /// </summary>
        public override async void OnNavigation(object? payload)
        {
            base.OnNavigation(payload);
            await UpdateWorkflows();
        }

        [RelayCommand]
        async Task UpdateWorkflows()
        {
            // Clearing first means that a missing "en" group leaves the list empty rather than
            // stale.
            CurrentWorkflows.Clear();
            await _WorkflowService.UpdateWorkflows(false);

            if (_WorkflowService.WorkflowsForLanguage.TryGetValue("en", out var workflowGroup))
            {
                foreach (var workflow in workflowGroup.Workflows) CurrentWorkflows.Add(workflow);
            }
            else return;
            OnCollectionUpdated();
        }

        /// <summary>
        /// Empty hook that derived classes can override to react after a successful refresh.
        /// </summary>
        protected virtual void OnCollectionUpdated()
        {

        }
    }
}
