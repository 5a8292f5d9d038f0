/*
 * Starts a run of the currently selected simulation on the server, reading the selection and its
 * configuration manager from the user state service. StartSimulation packs the start and end times
 * and a configuration DTO into SimulationArgumentsDto. It then uses the multi-run endpoint when
 * any model configuration carries range properties, and the single-run endpoint otherwise. When
 * the response is an error, the error is shown as a notification and logged, and the method
 * reports false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts.Extensions;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Services;

public class StartSimulationService(
    ISimulationApiService apiService,
    IUserStateService userStateService,
    INotificationManagerService notificationManager,
    ILoggingManager logger
) : IStartSimulationService
{
    private readonly ISimulationApiService _ApiService = apiService;
    private readonly IUserStateService _UserStateService = userStateService;
    private readonly INotificationManagerService _Notifications = notificationManager;
    private readonly ILoggingManager _Logger = logger;

    public async Task<bool> StartSimulation()
    {
        var definition = _UserStateService.SelectedSimulation;
        var config = _UserStateService.Configuration;
        var configStorage = _UserStateService.ConfigurationStorage;
        // All three selection values must be present. If any is missing, the method returns false
        // without contacting the server.
        if (definition == null) return false;
        if (config == null) return false;
        if (configStorage == null) return false;

        
        // These model configurations are only used to choose the endpoint.
        // BuildDefinitionConfiguration below builds them again for the DTO that is actually sent.
        var configuration = configStorage.BuildModelConfigurations();
        var startTime = configStorage.SimulationStartTime;
        var endTime = configStorage.SimulationEndTime;
        
        var configDto = _UserStateService.BuildDefinitionConfiguration();
        // This is null when the user state flags report that no simulation or configuration is
        // selected, even though the checks above passed on the individual properties.
        if (configDto == null) return false;
        
        SimulationArgumentsDto simulationArguments = new(startTime, endTime, configDto);
        var containsRangeConfigs = configuration.HasRangedConfigurations();
        // For example, if two model configurations are present and only the second has one range
        // property, StartMultipleSimulations is chosen; if neither has any, StartSingleSimulation
        // is chosen.
        var simulationStartTask = containsRangeConfigs ? StartMultipleSimulations(definition, simulationArguments) : StartSingleSimulation(definition, simulationArguments);
        return await simulationStartTask;
    }
    
    private async Task<bool> StartMultipleSimulations(SimulationInfo definition, SimulationArgumentsDto arguments)
    {
        var response = await _ApiService.Controls.StartMultipleSimulations(definition.SimulationId, arguments);
        // TryPickT1 succeeds when the response holds its second case, the error, and the success
        // value is discarded.
        if (response.TryPickT1(out var error, out _))
        {
            // The server message is added after a blank line only when it contains text; otherwise
            // only the title naming the simulation is shown.
            if (error.Value is null || string.IsNullOrWhiteSpace(error.Value.Message))
                await ShowErrorAsync($"Error when starting simulations: '{definition.Name}'", error);
            else
                await ShowErrorAsync($"Error when starting simulations: '{definition.Name}'\n\n{error.Value.Message}", error);
            _Logger.LogError(error);
            return false;
        }
        return true;
    }

    private async Task<bool> StartSingleSimulation(SimulationInfo definition, SimulationArgumentsDto arguments)
    {
        // The single-run counterpart of StartMultipleSimulations, with the same error handling and
        // singular wording in the message.
        var response = await _ApiService.Controls.StartSimulation(definition.SimulationId, arguments);
        if (response.TryPickT1(out var error, out _))
        {
            if (error.Value is null || string.IsNullOrWhiteSpace(error.Value.Message))
                await ShowErrorAsync($"Error when starting simulation: '{definition.Name}'", error);
            else
                await ShowErrorAsync($"Error when starting simulation: '{definition.Name}'\n\n{error.Value.Message}", error);
            _Logger.LogError(error);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The details carry the exception when ErrorData has one, and only the message otherwise. The
    /// notification is shown without a header and with automatic hiding turned off, and an empty
    /// string is passed as the first argument to ShowError.
    /// </summary>
    private async Task ShowErrorAsync(string message, Error<ErrorData> error)
    {
        var errorData = error.Value;
        NotificationDetails details = errorData.Exception is { } exception
            ? new ExceptionNotificationDetails(errorData.Message, exception)
            : new TextNotificationDetails(errorData.Message);
        TextNotificationArgs args = new()
        {
            Details = details,
            ShowHeader = false,
            HideAutomatically = false
        };
        await Task.CompletedTask;
        _Notifications.ShowError("", message, args);
    }
}

public static class StartSimulationServiceExtensions
{
    /// <summary>
    /// Returns true as soon as any non-null entry has at least one range configuration property. A
    /// null or empty list, null entries and entries with null properties all count as having no
    /// ranges.
    /// </summary>
    public static bool HasRangedConfigurations(this List<ModelConfigurationDto>? modelConfigurations)
    {
        if (modelConfigurations == null || modelConfigurations.Count <= 0) return false;
        foreach (var config in modelConfigurations)
        {
            if (config == null) continue;
            if (config.ConfigurationProperties == null) continue;
            var configProperties = config.ConfigurationProperties;
            if (configProperties.RangeConfigurationProperties is not { Count: > 0 }) continue;
            return true;
        }
        return false;
    }
}
