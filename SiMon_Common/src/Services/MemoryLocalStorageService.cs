/*
 * Implements the local storage service contract without keeping any data. Every method completes
 * at once: store, import and remove calls do nothing, and reads give back the caller's default
 * value, an empty collection or a newly constructed object. No state is shared between calls, so
 * nothing written through one method is ever seen by another, and the methods may be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Docker.DotNet.Models;

using Newtonsoft.Json.Linq;

using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Models;
using SiMon_Common.Services.Docker;

#pragma warning disable CA1822 // Make members static

namespace SiMon_Common.Services;

public class MemoryLocalStorageService : ILocalStorageService
{
	/// <summary>
	/// Completes without recording the profile, so a later GetBagsForProfile or GetUserProfileBags
	/// call still returns an empty list.
	/// </summary>
	public async Task AssureProfileIsContainedInBag(clsUserProfile profile)
	{
		await Task.CompletedTask;
	}


	/// <summary>
	/// Runs synchronously and returns a new empty dictionary whatever images or network name are
	/// passed.
	/// </summary>
	public Dictionary<clsBilder, LocalImageInformation> CollectLocalImageInformation(IEnumerable<clsBilder> images, string hostNetworkName)
	{
		return [];
	}


	public async Task<List<clsUserProfileBag>> GetBagsForProfile(clsUserProfile profile)
	{
		await Task.CompletedTask;

		return [];
	}


	public async Task<List<MsSqlDockerContainerStartupData>> GetMsSqlDockerContainerStartupData()
	{
		await Task.CompletedTask;

		return [];
	}


	/// <summary>
	/// Returns a new default-constructed instance for any containerID rather than null, so callers
	/// cannot use null to detect an unknown container.
	/// </summary>
	public async Task<MsSqlDockerContainerStartupData> GetMsSqlDockerContainerStartupData(string containerID)
	{
		await Task.CompletedTask;

		return new MsSqlDockerContainerStartupData();
	}


	/// <summary>
	/// The key is ignored and defaultValue comes back unchanged, e.g. after StoreBoolSetting("x",
	/// false) a call GetStoredBoolSetting("x", true) still yields true.
	/// </summary>
	public async Task<bool> GetStoredBoolSetting(string key, bool defaultValue)
	{
		await Task.CompletedTask;

		return defaultValue;
	}


	public async Task<bool> GetStoredDialogConfirmationSetting(string dialogKey, bool defaultValue)
	{
		await Task.CompletedTask;

		return defaultValue;
	}


	public async Task<int> GetStoredIntSetting(string key, int defaultValue)
	{
		await Task.CompletedTask;

		return defaultValue;
	}


	public async Task<string> GetStoredStringSetting(string key, string defaultValue)
	{
		await Task.CompletedTask;

		return defaultValue;
	}


	/// <summary>
	/// Returns the passed theme, which is Silver when the argument is omitted.
	/// </summary>
	public async Task<CurrentAppTheme> GetStoredThemeSetting(CurrentAppTheme defaultTheme = CurrentAppTheme.Silver)
	{
		await Task.CompletedTask;

		return defaultTheme;
	}


	public async Task<int> GetStoredTimeoutSetting(string timeoutKey, int defaultValue)
	{
		await Task.CompletedTask;

		return defaultValue;
	}


	public async Task<List<clsUserProfileBag>> GetUserProfileBags()
	{
		await Task.CompletedTask;

		return [];
	}


	public async Task<clsUserProfileContainer> GetUserProfileContainer()
	{
		await Task.CompletedTask;

		return new clsUserProfileContainer();
	}


	public async Task<List<clsUserProfile>> GetUserProfiles()
	{
		await Task.CompletedTask;

		return [];
	}


	/// <summary>
	/// The file paths are not read here; the result is always an empty list.
	/// </summary>
	public async Task<List<(clsUserProfile Profile, string Password)>> GetUserProfilesAndPasswordsFromLocalFileStorage(List<string> filepaths)
	{
		await Task.CompletedTask;

		return [];
	}


	public async Task<List<clsUserProfile>> GetUserProfilesFromLocalFileStorage(List<string> filepaths)
	{
		await Task.CompletedTask;

		return [];
	}


	/// <summary>
	/// Imported profiles are discarded, so GetUserProfiles still returns an empty list afterwards.
	/// </summary>
	public async Task ImportProfiles(List<clsUserProfile> profiles)
	{
		await Task.CompletedTask;
	}


	public async Task ImportProfilesAndPasswords(List<(clsUserProfile Profile, string? Password)> profilesAndPasswords)
	{
		await Task.CompletedTask;
	}


	public async Task LoadLocalImageBinaries(clsBilder image, string filepath)
	{
		await Task.CompletedTask;
	}


	public async Task RemoveAllStoredProfileData()
	{
		await Task.CompletedTask;
	}


	public async Task RemoveLocalImageForNetworkName(string hostNetworkName, clsBilder image)
	{
		await Task.CompletedTask;
	}


	public async Task RemoveLocalImagesForNetworkName(string hostNetworkName, IEnumerable<long> imageIDsToKeep)
	{
		await Task.CompletedTask;
	}


	public async Task RemoveMsSqlDockerContainerStartupData(string containerID)
	{
		await Task.CompletedTask;
	}


	public async Task RemoveStoredProfile(clsUserProfile profile)
	{
		await Task.CompletedTask;
	}


	public async Task RemoveStoredProfileBag(clsUserProfileBag bag, bool deleteContainingProfiles)
	{
		await Task.CompletedTask;
	}


	public async Task RemoveStoredProfileFromBag(clsUserProfileBag bag, clsUserProfile profile)
	{
		await Task.CompletedTask;
	}


	/// <summary>
	/// Values passed to the Store methods are dropped, so the matching Get method keeps returning
	/// its default.
	/// </summary>
	public async Task StoreBoolSetting(string key, bool value)
	{
		await Task.CompletedTask;
	}


	public async Task StoreDialogConfirmationSetting(string dialogKey, bool value)
	{
		await Task.CompletedTask;
	}


	public async Task StoreIntSetting(string key, int value)
	{
		await Task.CompletedTask;
	}


	public async Task StoreLocalImageBinaries(string hostNetworkName, clsBilder image)
	{
		await Task.CompletedTask;
	}


	public async Task StoreStringSetting(string key, string value)
	{
		await Task.CompletedTask;
	}


	public async Task StoreThemeSetting(CurrentAppTheme theme)
	{
		await Task.CompletedTask;
	}


	public async Task StoreTimeoutSetting(string timeoutKey, int timeoutValue)
	{
		await Task.CompletedTask;
	}


	/// <summary>
	/// No entry is kept, so both GetMsSqlDockerContainerStartupData overloads are unaffected by
	/// this call.
	/// </summary>
	public async Task UpdateOrInsertMsSqlDockerContainerStartupData(MsSqlDockerContainerStartupData item)
	{
		await Task.CompletedTask;
	}


	public async Task UpdateOrInsertUserProfile(clsUserProfile profile)
	{
		await Task.CompletedTask;
	}


	public async Task UpdateOrInsertUserProfileBag(clsUserProfileBag profilebag)
	{
		await Task.CompletedTask;
	}
}
