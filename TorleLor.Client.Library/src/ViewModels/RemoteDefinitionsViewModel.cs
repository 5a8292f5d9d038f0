/*
 * Lists the simulation definitions held by the server and fills in the base class's add, load,
 * delete and refresh hooks through the API's SimulationDefinitions endpoints. A refresh clears the
 * bound collection on the dispatcher, has the resource cache re-fetch, refills the collection from
 * the cache and then calls CollectionUpdated. Loading a definition fetches it by id and opens it
 * in the editor view. A CreateSimulationOnSwitch payload starts a new definition as soon as the
 * view is shown. API calls return union results where T0 means success.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Resources;
using TorleLor.Client.Library.Utility;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.ViewModels;

public partial class RemoteDefinitionsViewModel : SimulationDefinitionsViewModel
{
    public RemoteDefinitionsViewModel(
        IUserStateService userStateService,
        ISimulationResourceCacheService resourceCacheService,
        ISimulationApiService apiService,
        ISettingsService settingsService,
        SiMon_Common.Interfaces.Services.IDispatcherService dispatcher,
        IClientCommunicationService communicationService
    ) : base(userStateService, resourceCacheService, dispatcher, settingsService, apiService, communicationService)
    {
    }

    public override string ViewModelTitle { get => $"Defined simulations"; }

    public override async void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);
        // The list is refreshed first. With a CreateSimulationOnSwitch payload, the new-definition
        // flow runs next, followed by a second refresh so the new item appears.
        await Dispatcher.InvokeAsync(async () => await UpdateCollection());

        if (payload is CreateSimulationOnSwitch)
        {
            await Dispatcher.InvokeAsync(async () => 
            {
                await AddNewDefinition();
                await UpdateCollection();
            });
        }
    }

    protected override async Task<bool> Add(
        string identifier,
        string description = "")
    {
        var definitionDto = new SimulationDefinitionForCreationDTO(
            identifier,
            description,
            DateTime.Now,
            DateTime.Now
        );

        var result = await ApiService.SimulationDefinitions.Create(definitionDto);
        // Both no-content and error count as failure here. Match still needs a success handler,
        // but that branch cannot run inside this block.
        if (!result.IsT0)
        {
            await result.Match(
                success => Task.CompletedTask,
                noContent => ShowErrorAsync("Api did not return content"),
                error => ShowErrorAsync("Error while creating item", error)
            );
            return false;
        }

        return true;
    }

    protected override async Task<bool> Load(SimulationInfo definition)
    {
        // The progress toast stays open until SetFinished runs in whichever branch of the Match
        // below is taken.
        var loadingMessageController = await ShowIndeterminedProgressAsync(
            Resources.Resources.Loading_InProgress_Header,
            Resources.Resources.SimulationDefinition_Toast_Loading_Start
        );
        var id = definition.SimulationId;
        var response = await ApiService.SimulationDefinitions.GetSimulationDefinitionByID(id, true);

        await response.Match(
            success =>
            {
                loadingMessageController.SetFinished(
                    true,
                    $"{Resources.Resources.SimulationDefinition_Toast_Loading_Success}\n" +
                    $"{success.Value.Identifier}",
                    Resources.Resources.Loading_Finished_Success_Header,
                    true
                );

                // The awaited task is the editor switch, using the full definition returned by the
                // server.
                return OpenEditor(success.Value);
            },
            noContent =>
            {
                loadingMessageController.SetFinished(
                    false,
                    Resources.Resources.SimulationDefinition_Toast_Loading_Failure,
                    Resources.Resources.Loading_Finished_Failure_Header,
                    true
                );

                return ShowInformationAsync(noContent.Message, noContent);
            },
            error =>
            {
                loadingMessageController.SetFinished(
                    false,
                    Resources.Resources.SimulationDefinition_Toast_Loading_Failure,
                    Resources.Resources.Loading_Finished_Failure_Header,
                    true
                );

                return ShowErrorAsync($"{Resources.Resources.SimulationDefinition_Toast_Error_ErrorWhileFetching}\n{id}", error);
            }
        );
        // Only the error case (T2) yields false; a no-content response returns true even though no
        // editor is opened.
        return !response.IsT2;
    }

    protected override async Task<bool> DeleteAll()
    {
        var response = await ApiService.SimulationDefinitions.DeleteAll();
        // T0 means deleted and T1 means unauthorized; any other outcome returns false without a
        // message.
        var deleted = response.IsT0;
        var unauthorized = response.IsT1;

        if (unauthorized) await ShowErrorAsync("The current user is not authorized for the current action");

        return deleted;
    }

    protected override async Task<bool> Delete(SimulationInfo definition)
    {
        var id = definition.SimulationId;

        var response = await ApiService.SimulationDefinitions.Delete(id);
        var deleted = response.IsT0;
        var unauthorized = response.IsT1;

        if (unauthorized) await ShowErrorAsync("The current user is not authorized for the current action");

        return deleted;
    }

    [RelayCommand]
    private async Task AddDemoItems()
    {
        // Only the first five demo entries are added. The loop stops at the first failure, keeping
        // items already created, and skips the refresh in that case.
        var demoItems = DemoItemDataProvider.SimulationDefinitions().Take(5);
        foreach (var (identifier, description) in demoItems)
        {
            var added = await Add(identifier, description);
            if (!added)
            {
                await ShowErrorAsync("Failed to add items");
                return;
            }
        }

        await UpdateCollection();
    }

    [RelayCommand]
    private async Task OpenEditor(SimulationDefinitionDTO selectedEntry)
    {
        // Without a Messenger the editor is not opened and an error toast is shown instead.
        if (Messenger is null)
        {
            await ShowErrorAsync("Error", "Failed to open simulation editor");
            return;
        }

        // The selected DTO is passed as the navigation payload for EditorViewModel.
        await SwitchViewAsync<EditorViewModel>(selectedEntry, true);
    }

    protected override async Task<bool> UpdateCollection()
    {
        // The collection is cleared before fetching, so when the cache update fails the list stays
        // empty and false is returned.
        await Dispatcher.InvokeAsync(() =>
        {
            SelectedDefinition = null;
            Definitions.Clear();
        });
        var updated = await ResourceCache.UpdateSimulationDefinitions();

        if (!updated) return false;

        await Dispatcher.InvokeAsync(() =>
        {
            // Only the cached values are added; the dictionary keys are discarded.
            foreach (var (_, value) in ResourceCache.SimulationDefinitions)
            {
                Definitions.Add(value);
            }
        });

        await CollectionUpdated();

        return true;
    }
}
