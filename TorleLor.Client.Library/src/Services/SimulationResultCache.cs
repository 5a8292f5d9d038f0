/*
 * Keeps one monitoring result container per runner ID in memory, and calls CleanUp on a container
 * whenever it is replaced or removed.
 */
using System;
using System.Collections.Generic;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Shared.Results;


namespace TorleLor.Client.Library.Services;

public class SimulationResultCache : ISimulationResultCache
{
    private readonly Dictionary<Guid, AssetPropertyMonitoringResultContainer> _Results = [];
    

    public void AddResult(Guid runnerID, AssetPropertyMonitoringResultContainer result)
    {
        // Removing first means that an existing container for the same runner ID is cleaned up
        // before the new one overwrites it.
        RemoveResult(runnerID);
        _Results[runnerID] = result;
    }
    
    public void RemoveResult(Guid runnerID)
    {
        if (!_Results.TryGetValue(runnerID, out AssetPropertyMonitoringResultContainer? value)) return;
        value.CleanUp();
        _Results.Remove(runnerID);
    }

    /// <summary>
    /// Returns false, with result left at its default, when no entry exists; it never calls
    /// CleanUp.
    /// </summary>
    public bool TryGetResult(Guid runnerID, out AssetPropertyMonitoringResultContainer result)
    {
        return _Results.TryGetValue(runnerID, out result);
    }
}
