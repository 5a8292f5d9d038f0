/*
 * Part of the common WPF control library, written from what its callers use. The local storage of
 * the Windows client. Profiles, profile bags, typed settings and SQL Server container startup data
 * go to the shared SQLite storage of SiMon_Common (SQLiteLocalStorageHandler); passwords go to the
 * credential service, never into the database; image binaries are files under the common
 * application data folder, one folder per host network name.
 */
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Models;
using SiMon_Common.Services.Docker;
using SiMon_Common.Utility;

namespace SiMon_CommonControls.WPF.Services;

public class DefaultLocalStorageService : ILocalStorageService
{
	/// <summary>
	/// Key formats of the typed settings that share the key/value tables with the plain settings.
	/// </summary>
	private const string _TimeoutKeyFormat = "Timeout_{0}";
	private const string _DialogConfirmationKeyFormat = "DialogConfirmation_{0}";
	private const string _ThemeKey = "AppTheme";

	private const string _ImageDirectory = "Images";

	private readonly ICredentialService _CredentialService;

	public DefaultLocalStorageService(ICredentialService credentialService)
	{
		_CredentialService = credentialService;
	}

	private static async Task<SQLiteLocalStorageHandler> GetStorage() => await SQLiteLocalStorageHandler.Instance;

	#region Profiles

	public async Task<List<clsUserProfile>> GetUserProfilesFromLocalFileStorage(List<string> filepaths)
	{
		var profiles = new List<clsUserProfile>();
		foreach (var filepath in filepaths)
		{
			var lines = await File.ReadAllLinesAsync(filepath);
			profiles.AddRange(clsUserProfile.LoadProfilesFromFileLines(lines));
		}

		return profiles;
	}

	public async Task<List<(clsUserProfile Profile, string Password)>> GetUserProfilesAndPasswordsFromLocalFileStorage(List<string> filepaths)
	{
		var profiles = new List<(clsUserProfile Profile, string Password)>();
		foreach (var filepath in filepaths)
		{
			var lines = await File.ReadAllLinesAsync(filepath);
			profiles.AddRange(clsUserProfile.LoadProfilesAndPasswordsFromFileLines(lines));
		}

		return profiles;
	}

	public async Task<List<clsUserProfile>> GetUserProfiles()
	{
		return await (await GetStorage()).GetStoredProfilesAsync();
	}

	public async Task<List<clsUserProfileBag>> GetUserProfileBags()
	{
		return await (await GetStorage()).GetStoredProfileBagsAsync();
	}

	public async Task<clsUserProfileContainer> GetUserProfileContainer()
	{
		return await (await GetStorage()).GetStoredProfileContainerAsync();
	}

	public async Task<List<clsUserProfileBag>> GetBagsForProfile(clsUserProfile profile)
	{
		return await (await GetStorage()).GetBagsForProfile(profile);
	}

	public async Task AssureProfileIsContainedInBag(clsUserProfile profile)
	{
		await (await GetStorage()).AssureProfileIsContainedInBag(profile);
	}

	public async Task UpdateOrInsertUserProfile(clsUserProfile profile)
	{
		await (await GetStorage()).UpdateOrInsertProfileAsync(profile);
	}

	public async Task UpdateOrInsertUserProfileBag(clsUserProfileBag profilebag)
	{
		await (await GetStorage()).UpdateOrInsertProfileBagAsync(profilebag);
	}

	/// <summary>
	/// Each imported profile is stored and placed in a bag (the default bag if it has none).
	/// </summary>
	public async Task ImportProfiles(List<clsUserProfile> profiles)
	{
		var storage = await GetStorage();
		foreach (var profile in profiles)
		{
			await storage.UpdateOrInsertProfileAsync(profile);
			await storage.AssureProfileIsContainedInBag(profile);
		}
	}

	/// <summary>
	/// As ImportProfiles; a non-empty password is kept in the credential store for its profile.
	/// </summary>
	public async Task ImportProfilesAndPasswords(List<(clsUserProfile Profile, string Password)> profilesAndPasswords)
	{
		await ImportProfiles(profilesAndPasswords.Select(x => x.Profile).ToList());

		foreach (var (profile, password) in profilesAndPasswords)
		{
			if (!string.IsNullOrEmpty(password))
				_CredentialService.WriteCredentials(profile, password);
		}
	}

	/// <summary>
	/// The profile itself stays stored; only its membership in the bag ends.
	/// </summary>
	public async Task RemoveStoredProfileFromBag(clsUserProfileBag bag, clsUserProfile profile)
	{
		var profileInBag = bag.Profiles.FirstOrDefault(x => x.ID == profile.ID);
		if (profileInBag is null) return;

		bag.Profiles.Remove(profileInBag);
		await (await GetStorage()).UpdateOrInsertProfileBagAsync(bag);
	}

	/// <summary>
	/// Removes the profile and its stored password.
	/// </summary>
	public async Task RemoveStoredProfile(clsUserProfile profile)
	{
		await (await GetStorage()).RemoveProfileAsync(profile);
		_CredentialService.RemoveStoredCredentials(profile);
	}

	public async Task RemoveStoredProfileBag(clsUserProfileBag bag, bool deleteContainingProfiles)
	{
		if (deleteContainingProfiles)
		{
			foreach (var profile in bag.Profiles.ToList())
				await RemoveStoredProfile(profile);
		}

		await (await GetStorage()).RemoveProfileBagAsync(bag);
	}

	/// <summary>
	/// Removes all profiles and bags and every stored profile password.
	/// </summary>
	public async Task RemoveAllStoredProfileData()
	{
		await (await GetStorage()).RemoveAllProfileData();
		_CredentialService.RemoveStoredCredentials();
	}

	#endregion

	#region Settings

	public async Task<int> GetStoredTimeoutSetting(string timeoutKey, int defaultValue)
	{
		return await GetStoredIntSetting(string.Format(_TimeoutKeyFormat, timeoutKey), defaultValue);
	}

	public async Task StoreTimeoutSetting(string timeoutKey, int timeoutValue)
	{
		await StoreIntSetting(string.Format(_TimeoutKeyFormat, timeoutKey), timeoutValue);
	}

	/// <summary>
	/// The theme is kept by name; an unknown stored name gives the default.
	/// </summary>
	public async Task<CurrentAppTheme> GetStoredThemeSetting(CurrentAppTheme defaultTheme = CurrentAppTheme.SystemTheme)
	{
		var storedTheme = await GetStoredStringSetting(_ThemeKey, defaultTheme.ToString());
		return Enum.TryParse(storedTheme, out CurrentAppTheme theme) ? theme : defaultTheme;
	}

	public async Task StoreThemeSetting(CurrentAppTheme theme)
	{
		await StoreStringSetting(_ThemeKey, theme.ToString());
	}

	public async Task<bool> GetStoredDialogConfirmationSetting(string dialogKey, bool defaultValue)
	{
		return await GetStoredBoolSetting(string.Format(_DialogConfirmationKeyFormat, dialogKey), defaultValue);
	}

	public async Task StoreDialogConfirmationSetting(string dialogKey, bool value)
	{
		await StoreBoolSetting(string.Format(_DialogConfirmationKeyFormat, dialogKey), value);
	}

	public async Task<bool> GetStoredBoolSetting(string key, bool defaultValue)
	{
		var keyValue = await (await GetStorage()).GetStoredStringBoolValueAsync(key);
		return keyValue is null ? defaultValue : keyValue.Value;
	}

	/// <summary>
	/// Updates the stored row of the key, or adds one; the same for the int and string settings.
	/// </summary>
	public async Task StoreBoolSetting(string key, bool value)
	{
		var storage = await GetStorage();
		var keyValue = await storage.GetStoredStringBoolValueAsync(key) ?? new clsStringBoolKeyVal { Key = key };
		keyValue.Value = value;
		await storage.UpdateOrInsertStringBoolValueAsync(keyValue);
	}

	public async Task<int> GetStoredIntSetting(string key, int defaultValue)
	{
		var keyValue = await (await GetStorage()).GetStoredStringIntegerValueAsync(key);
		return keyValue is null ? defaultValue : keyValue.Value;
	}

	public async Task StoreIntSetting(string key, int value)
	{
		var storage = await GetStorage();
		var keyValue = await storage.GetStoredStringIntegerValueAsync(key) ?? new clsStringIntegerKeyVal { Key = key };
		keyValue.Value = value;
		await storage.UpdateOrInsertStringIntValueAsync(keyValue);
	}

	public async Task<string> GetStoredStringSetting(string key, string defaultValue)
	{
		var keyValue = await (await GetStorage()).GetStoredStringStringValueAsync(key);
		return keyValue is null ? defaultValue : keyValue.Value;
	}

	public async Task StoreStringSetting(string key, string value)
	{
		var storage = await GetStorage();
		var keyValue = await storage.GetStoredStringStringValueAsync(key) ?? new clsStringStringKeyVal { Key = key };
		keyValue.Value = value;
		await storage.UpdateOrInsertStringStringValueAsync(keyValue);
	}

	#endregion

	#region Images

	/// <summary>
	/// For each image: the file it is expected in for this host, whether that file exists and
	/// whether the image already holds its binaries.
	/// </summary>
	public Dictionary<clsBilder, LocalImageInformation> CollectLocalImageInformation(IEnumerable<clsBilder> images, string hostNetworkName)
	{
		var information = new Dictionary<clsBilder, LocalImageInformation>();
		foreach (var image in images)
		{
			var expectedPath = GetImagePath(hostNetworkName, image);
			bool binariesAreSet = image.Binary is { Length: > 0 };
			information[image] = new LocalImageInformation(image, expectedPath, File.Exists(expectedPath), binariesAreSet);
		}

		return information;
	}

	public async Task LoadLocalImageBinaries(clsBilder image, string filepath)
	{
		image.Binary = await File.ReadAllBytesAsync(filepath);
	}

	/// <summary>
	/// Writes the image's binaries to its file for this host; an image without binaries writes
	/// nothing.
	/// </summary>
	public async Task StoreLocalImageBinaries(string hostNetworkName, clsBilder image)
	{
		if (image.Binary is not { Length: > 0 } binary) return;

		var path = GetImagePath(hostNetworkName, image);
		Directory.CreateDirectory(Path.GetDirectoryName(path)!);
		await File.WriteAllBytesAsync(path, binary);
	}

	/// <summary>
	/// Deletes the image files of this host whose image ID is not in imageIDsToKeep.
	/// </summary>
	public async Task RemoveLocalImagesForNetworkName(string hostNetworkName, IEnumerable<long> imageIDsToKeep)
	{
		var directory = GetImageDirectory(hostNetworkName);
		if (!Directory.Exists(directory)) return;

		var idsToKeep = imageIDsToKeep.ToHashSet();
		foreach (var file in Directory.EnumerateFiles(directory))
		{
			var idPart = Path.GetFileName(file).Split('_', 2)[0];
			if (long.TryParse(idPart, out long id) && idsToKeep.Contains(id)) continue;

			File.Delete(file);
		}

		await Task.CompletedTask;
	}

	public async Task RemoveLocalImageForNetworkName(string hostNetworkName, clsBilder image)
	{
		var path = GetImagePath(hostNetworkName, image);
		if (File.Exists(path))
			File.Delete(path);

		await Task.CompletedTask;
	}

	private static string GetImageDirectory(string hostNetworkName)
	{
		var hostDirectory = string.Join("_", hostNetworkName.Split(Path.GetInvalidFileNameChars()));
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			SQLiteLocalStorageHandler.SiMonDirectory, _ImageDirectory, hostDirectory);
	}

	/// <summary>
	/// The file name starts with the image ID, e.g. 42_logo.png, so files can be matched to images.
	/// </summary>
	private static string GetImagePath(string hostNetworkName, clsBilder image)
	{
		return Path.Combine(GetImageDirectory(hostNetworkName), $"{image.ID}_{image.dateiname}");
	}

	#endregion

	#region SQL Server containers

	public async Task<List<MsSqlDockerContainerStartupData>> GetMsSqlDockerContainerStartupData()
	{
		return await (await GetStorage()).GetMsSqlDockerContainerStartupData();
	}

	/// <summary>
	/// An unknown container ID gives a new, empty entry.
	/// </summary>
	public async Task<MsSqlDockerContainerStartupData> GetMsSqlDockerContainerStartupData(string containerID)
	{
		return await (await GetStorage()).GetMsSqlDockerContainerStartupData(containerID) ?? new MsSqlDockerContainerStartupData();
	}

	public async Task UpdateOrInsertMsSqlDockerContainerStartupData(MsSqlDockerContainerStartupData item)
	{
		await (await GetStorage()).UpdateOrInsertMsSqlDockerContainerStartupData(item);
	}

	public async Task RemoveMsSqlDockerContainerStartupData(string containerID)
	{
		await (await GetStorage()).RemoveMsSqlDockerContainerStartupData(containerID);
	}

	#endregion
}
