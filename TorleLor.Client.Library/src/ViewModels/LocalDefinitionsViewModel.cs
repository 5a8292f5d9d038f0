/*
 * Manages simulation definitions stored as JSON files, one per identifier, in a folder under the
 * machine-wide application data directory. Every operation first resolves that folder through
 * GetLocalStorageDirectory, which tries to create it when absent. When it yields null or the
 * folder is missing, the operation gives up by returning false or doing nothing. Navigation and
 * UpdateCollection fill the inherited Definitions collection by deserializing each file, and
 * Delete removes both the file and its entry.
 */
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Resources;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using SiMon_Common.Interfaces.Services;
using CommunityToolkit.Mvvm.Messaging;

namespace TorleLor.Client.Library.ViewModels;

public class LocalDefinitionsViewModel : SimulationDefinitionsViewModel
{
    /// <summary>
    /// Combined with the common application data folder in GetLocalStorageDirectory; the backslash
    /// separator is part of the constant.
    /// </summary>
    public const string SimulationDefinitionDirectory = @"EnergyBuilder\SimulationDefinitions";

    private readonly ILoggingManager _Logger;

    public LocalDefinitionsViewModel(IUserStateService userStateService,
        ISimulationResourceCacheService resourceCacheService,
        IDispatcherService dispatcher,
        ISimulationApiService apiService,
        ISettingsService settingsService,
        IClientCommunicationService communicationService,
        ILoggingManager logger) : base(userStateService, resourceCacheService, dispatcher, settingsService, apiService, communicationService)
    {
        _Logger = logger;
    }

    public override void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);

        ReadLocallyStoredDefinitions();
    }

    /// <summary>
    /// Only checks and writes nothing: returns true when the folder exists and has no file named
    /// after the identifier, e.g. "A" maps to "A.json". If that file exists, it shows the
    /// duplicate-identifier error and returns false. description is not read here.
    /// </summary>
    protected override async Task<bool> Add(string identifier, string description = "")
    {
        var simulationDefinitionPath = GetLocalStorageDirectory();
        if (simulationDefinitionPath is null) return false;

        var directoryExists = Directory.Exists(simulationDefinitionPath);
        if (!directoryExists) return false;

        var fullFileName = $"{identifier}" + ".json";
        var fullFilePath = Path.Combine(simulationDefinitionPath, fullFileName);

        var fileExists = File.Exists(fullFilePath);
        if (fileExists)
        {
            await ShowErrorAsync(Resources.Resources.SimulationDefinition_Toast_Error_DuplicateIdentifier);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false when the folder is missing or empty, so an empty folder counts as nothing
    /// deleted. Otherwise it deletes every file in the folder whatever its extension, and does not
    /// touch Definitions.
    /// </summary>
    protected override async Task<bool> DeleteAll()
    {
        var simulationDefinitionPath = GetLocalStorageDirectory();
        if (simulationDefinitionPath is null) return false;

        var directoryExists = Directory.Exists(simulationDefinitionPath);
        if (!directoryExists) return false;

        var filePaths = Directory.EnumerateFiles(simulationDefinitionPath);
        if (!filePaths.Any()) return false;

        foreach (var filePath in filePaths)
        {
            if (string.IsNullOrWhiteSpace(filePath)) continue;

            File.Delete(filePath);
        }

        await Task.CompletedTask;

        return true;
    }

    protected override async Task<bool> Delete(SimulationInfo definition)
    {
        var simulationDefinitionPath = GetLocalStorageDirectory();
        if (simulationDefinitionPath is null) return false;

        var directoryExists = Directory.Exists(simulationDefinitionPath);
        if (!directoryExists) return false;

        // The file name is rebuilt from SimulationId, so a definition with no matching file
        // returns false and stays in Definitions.
        var identifier = definition.SimulationId;
        var fileNameToDelete = $"{identifier}" + ".json";

        var filePathToDelete = Path.Combine(simulationDefinitionPath, fileNameToDelete);
        if (!File.Exists(filePathToDelete)) return false;

        File.Delete(filePathToDelete);

        Definitions.Remove(definition);

        await Task.CompletedTask;

        return true;
    }

    protected override async Task UpdateCollection()
    {
        // Cleared first because ReadLocallyStoredDefinitions only appends, which would otherwise
        // duplicate every entry.
        Definitions.Clear();

        ReadLocallyStoredDefinitions();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads every file in the folder whatever its extension. Blank files and ones that deserialize
    /// to null are skipped, but malformed JSON makes JsonConvert throw and ends the loop.
    /// </summary>
    private void ReadLocallyStoredDefinitions()
    {
        var simulationDefinitionPath = GetLocalStorageDirectory();
        if (simulationDefinitionPath is null) return;

        var directoryExists = Directory.Exists(simulationDefinitionPath);
        if (!directoryExists) return;

        var filePaths = Directory.EnumerateFiles(simulationDefinitionPath);
        if (!filePaths.Any()) return;

        foreach (var filePath in filePaths)
        {
            if (string.IsNullOrWhiteSpace(filePath)) continue;

            var fileContent = File.ReadAllText(filePath);

            if (string.IsNullOrWhiteSpace(fileContent)) continue;

            var simulationDefinition = JsonConvert.DeserializeObject<SimulationInfo>(fileContent);

            if (simulationDefinition is null) continue;

            Definitions.Add(simulationDefinition);
        }
    }

    private string? GetLocalStorageDirectory()
    {
        var localSimulationDefinitionPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SimulationDefinitionDirectory);

        if (!Directory.Exists(localSimulationDefinitionPath))
        {
            TryCreateDirectory(localSimulationDefinitionPath);
        }

        // Existence is checked again because the result of TryCreateDirectory is ignored; null
        // tells callers the folder cannot be used.
        if (!Directory.Exists(localSimulationDefinitionPath)) return null;

        return localSimulationDefinitionPath;
    }

    /// <summary>
    /// Returns false for a blank path or when creation throws, in which case the exception is
    /// logged and not rethrown.
    /// </summary>
    private bool TryCreateDirectory(string directoryPath)
    {
        if (string.IsNullOrWhiteSpace(directoryPath)) return false;

        try
        {
            var directoryInfo = Directory.CreateDirectory(directoryPath);
            return directoryInfo.Exists;
        }
        catch (Exception exception)
        {
            _Logger.LogError(exception, "Failed to create directory");
        }

        return false;
    }

    protected override async Task<bool> Load(SimulationInfo definition)
    {
       await Task.CompletedTask;

        return true;
    }
}
