/*
 * Asynchronous contract for locally stored user profiles, profile bags, the container that holds
 * them, and keyed integer, string and boolean values. Each record kind has read methods and an
 * update-or-insert write. Removal works per profile, per bag, or for all profile data at once.
 * Every member returns a Task, so callers await the storage work instead of blocking.
 */
using SiMon_Classes;

namespace SiMon_Common.Interfaces;

public interface ILocalStorageHandler
{
    //  ------------------------------------------------------------------
    //  General Use
    //  ------------------------------------------------------------------

    public Task AssureProfileIsContainedInBag(clsUserProfile profile);

    public Task<List<clsUserProfile>> GetStoredProfilesAsync();

    public Task<List<clsUserProfileBag>> GetStoredProfileBagsAsync();

    /// <summary>
    /// Returns the bags related to the given profile, as opposed to all stored bags.
    /// </summary>
    public Task<List<clsUserProfileBag>> GetBagsForProfile(clsUserProfile profile);

    public Task<clsUserProfileContainer> GetStoredProfileContainerAsync();

    public Task UpdateOrInsertProfileAsync(clsUserProfile profile);

    public Task UpdateOrInsertProfileBagAsync(clsUserProfileBag profilebag);

    public Task RemoveProfileAsync(clsUserProfile profile);

    public Task RemoveProfileBagAsync(clsUserProfileBag profilebag);
    public Task RemoveAllProfileData();

    public Task<List<clsStringIntegerKeyVal>> GetStoredStringIntegerValuesAsync();

    public Task<List<clsStringStringKeyVal>> GetStoredStringStringValuesAsync();

    public Task<List<clsStringBoolKeyVal>> GetStoredStringBoolValuesAsync();

    /// <summary>
    /// Looks up a single stored value by its key, one method for each value type.
    /// </summary>
    public Task<clsStringIntegerKeyVal> GetStoredStringIntegerValueAsync(string key);

    public Task<clsStringStringKeyVal> GetStoredStringStringValueAsync(string key);

    public Task<clsStringBoolKeyVal> GetStoredStringBoolValueAsync(string key);

    public Task UpdateOrInsertStringIntValueAsync(clsStringIntegerKeyVal keyVal);

    public Task UpdateOrInsertStringStringValueAsync(clsStringStringKeyVal keyVal);

    public Task UpdateOrInsertStringBoolValueAsync(clsStringBoolKeyVal keyVal);

}
