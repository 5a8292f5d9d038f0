/*
 * Declares a cache of monitoring results keyed by runner Guid, with add, remove and try-get
 * lookup.
 */
using System;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Interfaces.Services;

public interface ISimulationResultCache
{
    void AddResult(Guid runnerID, AssetPropertyMonitoringResultContainer result);
    void RemoveResult(Guid runnerID);
    bool TryGetResult(Guid runnerID, out AssetPropertyMonitoringResultContainer? result);
}
