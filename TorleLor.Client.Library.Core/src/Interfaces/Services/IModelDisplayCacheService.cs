/*
 * Exposes two Guid-keyed dictionaries of model display and IO data, plus one awaitable
 * SynchronizeModelData call.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
namespace TorleLor.Client.Library.Interfaces.Services
{
    public interface IModelDisplayCacheService
    {
        Dictionary<Guid, ModelDisplayData> ModelDisplayData { get; }
        Dictionary<Guid, IODisplayData> ModelIOData { get; }
        Task SynchronizeModelData();
    }
}
