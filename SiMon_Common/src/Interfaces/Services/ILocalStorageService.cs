/*
 * Persists client data on the local machine in four groups. The first is user profiles and the
 * bags that group them. The second is typed key-value settings read with caller-supplied defaults.
 * The third is image binaries kept per host network name. The fourth is startup data for SQL
 * Server containers, keyed by container ID. Profiles can be imported from files either with or
 * without their passwords.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SiMon_Classes;
using SiMon_Common.Services.Docker;
using SiMon_Common.Models;


namespace SiMon_Common.Interfaces.Services;

public interface ILocalStorageService
{
	Task<List<clsUserProfile>> GetUserProfilesFromLocalFileStorage(List<string> filepaths);
	/// <summary>
	/// Like the method above, but also returns each profile's password, paired with it in a tuple.
	/// </summary>
	Task<List<(clsUserProfile Profile, string Password)>> GetUserProfilesAndPasswordsFromLocalFileStorage(List<string> filepaths);
	Task<List<clsUserProfile>> GetUserProfiles();
	Task<List<clsUserProfileBag>> GetUserProfileBags();
	Task<clsUserProfileContainer> GetUserProfileContainer();
	Task<List<clsUserProfileBag>> GetBagsForProfile(clsUserProfile profile);
	Task AssureProfileIsContainedInBag(clsUserProfile profile);
	Task UpdateOrInsertUserProfile(clsUserProfile profile);
	Task UpdateOrInsertUserProfileBag(clsUserProfileBag profilebag);
	Task ImportProfiles(List<clsUserProfile> profiles);
	Task ImportProfilesAndPasswords(List<(clsUserProfile Profile, string Password)> profilesAndPasswords);
	Task RemoveStoredProfileFromBag(clsUserProfileBag bag, clsUserProfile profile);
	Task RemoveStoredProfile(clsUserProfile profile);
	/// <summary>
	/// deleteContainingProfiles chooses whether the bag's profiles are removed along with the bag
	/// or kept.
	/// </summary>
	Task RemoveStoredProfileBag(clsUserProfileBag bag, bool deleteContainingProfiles);
	Task RemoveAllStoredProfileData();

	/// <summary>
	/// Each getter takes the value to use when nothing is stored under the key; the theme getter
	/// defaults to SystemTheme.
	/// </summary>
	Task<int> GetStoredTimeoutSetting(string timeoutKey, int defaultValue);
	Task StoreTimeoutSetting(string timeoutKey, int timeoutValue);
	Task<CurrentAppTheme> GetStoredThemeSetting(CurrentAppTheme defaultTheme = CurrentAppTheme.SystemTheme);
	Task StoreThemeSetting(CurrentAppTheme theme);
	Task<bool> GetStoredDialogConfirmationSetting(string dialogKey, bool defaultValue);
	Task StoreDialogConfirmationSetting(string dialogKey, bool value);
	Task<bool> GetStoredBoolSetting(string key, bool defaultValue);
	Task StoreBoolSetting(string key, bool value);
	Task<int> GetStoredIntSetting(string key, int defaultValue);
	Task StoreIntSetting(string key, int value);
	Task<string> GetStoredStringSetting(string key, string defaultValue);
	Task StoreStringSetting(string key, string value);

	Dictionary<clsBilder, LocalImageInformation> CollectLocalImageInformation(IEnumerable<clsBilder> images, string hostNetworkName);
	Task LoadLocalImageBinaries(clsBilder image, string filepath);
	Task StoreLocalImageBinaries(string hostNetworkName, clsBilder image);
	/// <summary>
	/// imageIDsToKeep lists the image ids spared when this network name's images are removed.
	/// </summary>
	Task RemoveLocalImagesForNetworkName(string hostNetworkName, IEnumerable<long> imageIDsToKeep);
	Task RemoveLocalImageForNetworkName(string hostNetworkName, clsBilder image);

	Task<List<MsSqlDockerContainerStartupData>> GetMsSqlDockerContainerStartupData();
	/// <summary>
	/// Overload that returns the startup data of one container, found by ID, instead of the whole
	/// list.
	/// </summary>
	Task<MsSqlDockerContainerStartupData> GetMsSqlDockerContainerStartupData(string containerID);
	Task UpdateOrInsertMsSqlDockerContainerStartupData(MsSqlDockerContainerStartupData item);
	Task RemoveMsSqlDockerContainerStartupData(string containerID);
}
