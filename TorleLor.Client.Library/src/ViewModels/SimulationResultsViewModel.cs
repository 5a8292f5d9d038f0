/*
 * Keeps a newest-first list of finished simulation results fetched from the results API, and
 * offers commands to open one result, open a group of results, and delete selected or all results.
 * Refreshes go through UpdateResults, which blocks overlapping runs, takes either a
 * progress-notification path or a silent path, merges the fetched DTOs into LatestResults through
 * UpdateRunnersFromResult, and then sets the status flags. Each API call first awaits
 * HandleManualApiUpdateRequest and stops when it returns false. Navigating to the view starts a
 * refresh with progress shown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Mapper;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TorleLor.Contracts.Extensions;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class SimulationResultsViewModel : SimulationClientBaseViewModel
    {
        /// <summary>
        /// Supplies the SimulationDefinitions lookup that EnrichResultItem uses to attach
        /// simulation info to each new result.
        /// </summary>
        private readonly ISimulationResourceCacheService _ResourceCacheService;
        private readonly ISimulationResultCache _SimulationResultCache;
        private readonly ILoggingManager _Logger;

        /// <summary>
        /// Newest result sits at index 0. UpdateRunnersFromResult relies on this when it inserts
        /// new items at the top.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<FinishedSimulationResult> _LatestResults = [];

        /// <summary>
        /// Recomputed only at the end of UpdateResults, so deletions do not change it until the
        /// next refresh.
        /// </summary>
        [ObservableProperty]
        private bool _HasResults = false;
        [ObservableProperty]
        private bool _HasUpdatedBefore = false;
        [ObservableProperty]
        private bool _CurrentlyUpdating = false;
        /// <summary>
        /// Set in UTC when a refresh finishes.
        /// </summary>
        [ObservableProperty]
        private DateTime _LastUpdate;

        /// <summary>
        /// Read by RemoveSelectedItems. Each item is deleted on the server by its RunnerId.
        /// </summary>
        [ObservableProperty]
        private List<FinishedSimulationResult> _SelectedItems = [];

        public SimulationResultsViewModel(ISimulationApiService apiService,
                               ISimulationResourceCacheService resourceCacheService,
                               ISimulationResultCache simulationResultCache,
                               IClientCommunicationService communicationService,
                               ISettingsService settingsService,
                               ILoggingManager logger) : base(apiService, settingsService, communicationService)

        {
            _ResourceCacheService = resourceCacheService;
            _SimulationResultCache = simulationResultCache;
            _Logger = logger;
        }

        public override string ViewModelTitle => "Simulation results";

        /// <summary>
        /// Manual refresh. Always reports the outcome, even when no new results arrived.
        /// </summary>
        [RelayCommand]
        private async Task UpdateCurrentStatus()
        {
            await UpdateResults(showProgress: true, alwaysShowResultFeedback: true);
        }
        [RelayCommand]
        private async Task ShowResults(FinishedSimulationResult result)
        {
            if (result is null)
                return;

            await SwitchViewAsync<SimulationResultViewModel>(new SimulationResultNavigationParameter(result));
        }
        /// <summary>
        /// Gathers the loaded results that share groupID and opens the group calculation view with
        /// them. An empty Guid does nothing.
        /// </summary>
        [RelayCommand]
        private async Task MoveToGroupResultView(Guid groupID)
        {
            if (groupID == Guid.Empty)
                return;

            SimulationResultGroup? resultGroup = await GetResultGroup(groupID);
            if (resultGroup is null)
                return;

            await SwitchViewAsync<SimulationResultsCalculationViewModel>(resultGroup);
        }

        /// <summary>
        /// Deletes the selected results on the server one by one and removes them from the list
        /// only if every deletion succeeded.
        /// </summary>
        [RelayCommand]
        private async Task RemoveSelectedItems()
        {
            if (SelectedItems is null || SelectedItems.Count == 0)
            {
                await ShowInformationAsync("No selected items to delete", TextNotificationArgs.Headerless);
                return;
            }

            bool shouldContinue = await HandleManualApiUpdateRequest();

            if (!shouldContinue)
                return;

            // Adds up the counts returned by the API. For example, 3 selected with one failed
            // deletion gives 2.
            int itemsDeleted = 0;
            foreach (FinishedSimulationResult result in SelectedItems)
                itemsDeleted += await ApiService.Results.DeleteResultById(result.RunnerId);

            List<FinishedSimulationResult> copiedList = [.. SelectedItems];

            // With a partial result such as 2 of 3, no item leaves the local list, but the message
            // still reports 2.
            if (itemsDeleted == copiedList.Count)
            {
                foreach (FinishedSimulationResult item in copiedList)
                    LatestResults.Remove(item);
            }

            await ShowInformationAsync($"{itemsDeleted} results deleted", TextNotificationArgs.Headerless);
        }

        [RelayCommand]
        private async Task RemoveAllItems()
        {
            bool shouldContinue = await HandleManualApiUpdateRequest();

            if (!shouldContinue)
                return;

            // Only a non-zero count clears the local list. A zero count leaves it as it was.
            int itemsDeleted = await ApiService.Results.DeleteAll();

            if (itemsDeleted != 0)
                LatestResults.Clear();
            await ShowInformationAsync($"{itemsDeleted} results deleted", TextNotificationArgs.Headerless);
        }

        /// <summary>
        /// Shared refresh entry point. The flag check makes a second call return at once while a
        /// refresh is running.
        /// </summary>
        private async Task UpdateResults(bool showProgress, bool alwaysShowResultFeedback)
        {
            if (CurrentlyUpdating)
                return;

            CurrentlyUpdating = true;
            if (showProgress)
                await UpdateResultsWithProgress(alwaysShowResultFeedback);
            else
                await UpdateResultsSilently();

            // These run after either path, including when a path returned early.
            HasUpdatedBefore = true;
            HasResults = LatestResults.Count > 0;
            LastUpdate = DateTime.UtcNow;
            CurrentlyUpdating = false;

            // Virtual hook for subclasses. It runs after the flags are set.
            await OnResultsUpdated();
        }
        /// <summary>
        /// Builds the group only from results already in LatestResults, so results that were never
        /// fetched are not part of it.
        /// </summary>
        private async Task<SimulationResultGroup?> GetResultGroup(Guid groupID)
        {
            if (groupID == Guid.Empty)
                return null;

            var grouping = LatestResults
                .Where(x => x.GroupId == groupID);

            if (grouping is null)
                return null;

            var newResultGroup = new SimulationResultGroup(groupID, grouping.ToList());
            await Task.CompletedTask;
            return newResultGroup;
        }
        /// <summary>
        /// Empty by default. Override it to react after each refresh.
        /// </summary>
        protected virtual async Task OnResultsUpdated() { await Task.CompletedTask; }
        /// <summary>
        /// Shows an indeterminate progress notification, requests the 25 latest results, and turns
        /// the outcome into the notification's final state.
        /// </summary>
        private async Task UpdateResultsWithProgress(bool alwaysShowResultFeedback)
        {
            ProgressNotificationController controller = await ShowIndeterminedProgressAsync("Please wait, fetching latest results ..");
            bool shouldContinue = await HandleManualApiUpdateRequest(controller);

            if (!shouldContinue)
                return;

            var queryResult = await ApiService.Results.GetLatestResults(25);

            // Anything other than success goes to HandleUpdateFailure, which handles both no
            // content and errors.
            if (queryResult.TryPickT0(out var querySuccess, out var noContentOrError) is false)
            {
                HandleUpdateFailure(noContentOrError, controller);
                return;
            }

            int updatedItems = await UpdateRunnersFromResult(querySuccess.Value);

            // Navigation refreshes pass false, so a refresh with no new items just hides the
            // notification.
            if (updatedItems == 0 && !alwaysShowResultFeedback)
            {
                controller.HideNotification();
                return;
            }
            controller.SetFinished(true, $"Updated results, {updatedItems} new items");
        }
        /// <summary>
        /// Same fetch without any notification. Errors are only logged, and a no-content reply
        /// returns quietly.
        /// </summary>
        private async Task UpdateResultsSilently()
        {
            bool shouldContinue = await HandleManualApiUpdateRequest();

            if (!shouldContinue)
                return;

            var queryResult = await ApiService.Results.GetLatestResults(25);
            if (queryResult.TryPickT2(out var error, out var successOrNoContent))
            {
                _Logger.LogError(error);
                return;
            }

            if (queryResult.TryPickT0(out var querySuccess, out var ch) is false)
                return;

            await UpdateRunnersFromResult(querySuccess.Value);
        }
        /// <summary>
        /// No content counts as a successful finish ("Found no results"). An error marks the
        /// notification as failed and logs the error.
        /// </summary>
        private void HandleUpdateFailure(OneOf.OneOf<SiMon_Common.ReturnValues.NoContent, OneOf.Types.Error<SiMon_Common.ReturnValues.ErrorData>> noContentOrError, ProgressNotificationController controller)
        {
            if (noContentOrError.TryPickT0(out var _, out var error))
            {
                controller.SetFinished(true, "Found no results");
            }
            else
            {
                controller.SetFinished(false, "Failed to update results");
                _Logger.LogError(error);
            }

        }
        /// <summary>
        /// Merges fetched DTOs into LatestResults, newest first by Finished, and returns how many
        /// items were added.
        /// </summary>
        private async Task<int> UpdateRunnersFromResult(List<TorleLor.Shared.DTO.FinishedSimulationDto> finishedSimulationDtos)
        {
            var orderedResults = finishedSimulationDtos.OrderByDescending(x => x.Finished);

            // Scenario; tom resultlista
            if (LatestResults.Count == 0)
            {
                // On an empty list every DTO is mapped, enriched and appended in order, and the
                // full DTO count is returned.
                foreach (var finishedSimulation in orderedResults)
                {
                    var resultItem = FinishedSimulationResultMapper.ToResult(finishedSimulation);
                    await EnrichResultItem(resultItem);

                    LatestResults.Add(resultItem);
                }
                return finishedSimulationDtos.Count;
            }

            var latestCurrentResultId = LatestResults[0].ResultId;

            int updatedItems = 0;
            foreach (var finishedSimulation in orderedResults)
            {
                // Matching by ResultId means a result that is already shown is neither added again
                // nor updated.
                var foundResult = LatestResults.FirstOrDefault(x => x.ResultId == finishedSimulation.ResultId);

                if (foundResult is not null)
                    continue;

                // Breakar här För Settingsn i API har satts till att bara hämta 25 resultat. Dessa är hämtade, men om vi inte har nya resultat att lägga till returneras inte NoContent från GetLatestResults ovan.
                if (finishedSimulation.ResultId == latestCurrentResultId)
                    break;

                if (foundResult is null)
                {
                    // Maps the DTO and enriches it before insertion, so an item appears with its
                    // simulation info already set when that info is cached.
                    var resultItem = FinishedSimulationResultMapper.ToResult(finishedSimulation);
                    await EnrichResultItem(resultItem);

                    if (LatestResults.Contains(resultItem))
                    {
                        continue;
                    }
                    // Runs are visited newest first, and each one is inserted below the ones added
                    // before it. A batch of new runs A (newest) and B therefore ends up as A, B above
                    // the old items.
                    LatestResults.Insert(updatedItems, resultItem);
                    updatedItems++;
                }
            }

            return updatedItems;
        }

        /// <summary>
        /// Sets SimulationInfo only when the cache holds a non-null definition for the
        /// SimulationId. Otherwise the item keeps its current value.
        /// </summary>
        private async Task EnrichResultItem(FinishedSimulationResult resultItem)
        {
            if (_ResourceCacheService.SimulationDefinitions.TryGetValue(resultItem.SimulationId, out var sim))
            {
                if (sim is null) return;
                resultItem.SimulationInfo = sim;
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Refreshes each time the view is navigated to. Notification feedback is suppressed when
        /// nothing new arrived.
        /// </summary>
        public override async void OnNavigation(object payload)
        {
            base.OnNavigation(payload);
            await UpdateResults(showProgress: true, alwaysShowResultFeedback: false);
        }

        public override void OnAwayNavigation()
        {
        }
    }
}
