/*
 * Stores user profiles, profile bags, bag-to-profile mappings, string-keyed integer/string/bool
 * values and MsSql Docker container startup data in one SQLite database through a single async
 * connection. Initialisation creates the folder, opens the connection, creates every table and
 * then makes sure a bag named "Default" exists. Bags do not hold their profiles in the row itself.
 * A mapping row links a bag ID to a profile ID, and the read methods attach the matching profile
 * objects to each bag's Profiles collection. Writes use an upsert rule: ID 0 inserts a new row and
 * any other ID updates one. Most writes log exceptions instead of rethrowing them.
 */
using System.Linq.Expressions;
using SiMon_Classes;
using SiMon_Common.Interfaces;
using SiMon_Common.Services.Docker;
using SQLite;

namespace SiMon_Common.Utility;

public class SQLiteLocalStorageHandler : ILocalStorageHandler
{
    /// <summary>
    /// Awaiting Instance yields a handler built by InitialiseDatabaseAsync with no argument, so it
    /// uses the default machine-wide database path.
    /// </summary>
    public static readonly AsyncLazy<SQLiteLocalStorageHandler> Instance = new AsyncLazy<SQLiteLocalStorageHandler>(async () => { return await InitialiseDatabaseAsync(); });
    private readonly ILogger _Logger;
    public const string SiMonDirectory = "SiMon";
    public const string DefaultDatabaseFilename = "SiMonAppStorage.db3";
    /// <summary>
    /// ReadWrite with Create opens the file or creates it if it is missing, and SharedCache lets
    /// connections in the same process share one cache.
    /// </summary>
    public const SQLiteOpenFlags Flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache;
    public SQLiteAsyncConnection DBConn{get;}


    /// <summary>
    /// The order matters. The directory must exist before SQLite can create the file, and the
    /// tables must exist before AssureDefaultProfileBagExists queries them. A null path falls
    /// through to GetDefaultDatabasePath in the constructor.
    /// </summary>
    internal static async Task<SQLiteLocalStorageHandler> InitialiseDatabaseAsync(string? databaseFilePath = null)
    {
        TryCreateDirectory(databaseFilePath);
        var instance = new SQLiteLocalStorageHandler(databaseFilePath);

        var db = instance.DBConn;
        await CreateDatabaseTables(db);
        await instance.AssureDefaultProfileBagExists();

        return instance;
    }

    private SQLiteLocalStorageHandler(string? databasePath = null)
    {
        if (databasePath == null)
            databasePath = GetDefaultDatabasePath();

        // In sqlite-net, the third argument is storeDateTimeAsTicks, so DateTime columns are
        // stored as tick counts.
        DBConn = new SQLiteAsyncConnection(databasePath, Flags, true);

        // The logger name takes the first dash-separated group of a fresh GUID. For example,
        // "1a2b3c4d-5e6f-..." gives "ConfigSQLite-1a2b3c4d", which lets log lines from separate
        // instances be told apart.
        string guidID = Guid.NewGuid().ToString();
        string[] listOfGuids = guidID.Split('-', StringSplitOptions.TrimEntries);
        string myUserID = listOfGuids.Length != 0 ? listOfGuids[0] : "";

        _Logger = new TraceLogger($"ConfigSQLite-{myUserID}");
    }

    internal async Task CloseDatabaseConnection()
    {
        await DBConn.CloseAsync();
    }

    private static string GetDefaultDatabasePath()
    {
        // CommonApplicationData is a machine-wide folder, not a per-user one, so all users share
        // the same database file.
        string commonApplicationDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SiMonDirectory);
        var databasePath = Path.Combine(commonApplicationDataPath, DefaultDatabaseFilename);
        TryCreateDirectory(databasePath);
        return databasePath;
    }

    /// <summary>
    /// Null or blank paths return at once. Any exception is only traced, so construction goes on
    /// even if the folder could not be created.
    /// </summary>
    private static void TryCreateDirectory(string? databaseFilePath)
    {
        if (string.IsNullOrWhiteSpace(databaseFilePath)) return;
        try
        {
            // A root path yields null and returns. A bare file name yields an empty string, which
            // CreateDirectory rejects with an exception that the catch below traces.
            var path = Path.GetDirectoryName(databaseFilePath);
            if (path == null)
                return;

            Directory.CreateDirectory(path);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(ex.ToString());
        }
    }

    /// <summary>
    /// In sqlite-net, CreateTableAsync creates a missing table or adds missing columns to an
    /// existing one, so running this on every start is harmless.
    /// </summary>
    private static async Task CreateDatabaseTables(SQLiteAsyncConnection database)
    {
        await database.CreateTableAsync<clsUserProfileBag>();
        await database.CreateTableAsync<clsUserProfile>();

        await database.CreateTableAsync<clsUserProfileBagMapping>();
        await database.CreateTableAsync<clsStringIntegerKeyVal>();
        await database.CreateTableAsync<clsStringStringKeyVal>();
        await database.CreateTableAsync<clsStringBoolKeyVal>();

        await database.CreateTableAsync<clsBilderBinary>();

        await database.CreateTableAsync<MsSqlDockerContainerStartupData>();
    }

    /// <summary>
    /// Returns the "Default" bag with its mapped profiles already added to its Profiles collection.
    /// It also runs after deletions, so a Default bag exists again afterwards.
    /// </summary>
    private async Task<clsUserProfileBag> AssureDefaultProfileBagExists()
    {
        var defaultProfileBag = await GetOrCreateDefaultProfileBag();
        await SetMappedProfilesForProfileBag(defaultProfileBag);

        return defaultProfileBag;
    }

    /// <summary>
    /// If the insert fails, the error is only logged inside UpdateOrInsertProfileBagAsync, and the
    /// re-read below can then return null.
    /// </summary>
    private async Task<clsUserProfileBag> GetOrCreateDefaultProfileBag()
    {
        var defaultProfileBagName = "Default";
        clsUserProfileBag? defaultProfileBag = await GetDefaultProfileBagFromDB();

        if (defaultProfileBag == null)
        {
            defaultProfileBag = new clsUserProfileBag
            {
                BagName = defaultProfileBagName
            };

            await UpdateOrInsertProfileBagAsync(defaultProfileBag);
        }

        return await GetDefaultProfileBagFromDB(); // getting it from the DB, so we have also the ID
    }

    /// <summary>
    /// The bag is matched by name only, so if several bags are named "Default", whichever row the
    /// query returns first is used.
    /// </summary>
    private async Task<clsUserProfileBag?> GetDefaultProfileBagFromDB()
    {
        var defaultProfileBagName = "Default";
        return await DBConn.Table<clsUserProfileBag>()
            .FirstOrDefaultAsync(x => x.BagName == defaultProfileBagName);
    }

    /// <summary>
    /// A profile that belongs to no bag is added to the Default bag. Saving that bag also upserts
    /// every profile in it and inserts only the missing mapping rows, so a profile with ID 0 is
    /// first inserted here.
    /// </summary>
    public async Task AssureProfileIsContainedInBag(clsUserProfile profile)
    {
        var profileBags = await GetBagsForProfile(profile);
        if (profileBags.Count == 0)
        {
            var defaultBag = await AssureDefaultProfileBagExists();
            defaultBag.Profiles.Add(profile);

            await UpdateOrInsertProfileBagAsync(defaultBag);
        }
    }

    /// <summary>
    /// Each per-profile check queries that profile's mappings and reloads all bags with their
    /// profiles.
    /// </summary>
    public async Task AssureAllProfilesAreContainedInBag()
    {
        await AssureDefaultProfileBagExists();

        var totalProfiles = await GetStoredProfilesAsync();

        foreach (var profile in totalProfiles)
            await AssureProfileIsContainedInBag(profile);
    }

    /// <summary>
    /// The repair pass runs first, so every stored profile should appear in at least one returned
    /// bag.
    /// </summary>
    public async Task<List<clsUserProfileBag>> GetStoredProfileBagsAsync()
    {
        await AssureAllProfilesAreContainedInBag();
        return await GetProfileBagsAndResolveMappedProfiles();

    }

    /// <summary>
    /// Profiles are deduplicated by ID across bags. For example, bags A{1,2} and B{2,3} with stored
    /// profiles {1,2,3,4} give container profiles {1,2,3} and profilesWithoutBag {4}.
    /// </summary>
    public async Task<clsUserProfileContainer> GetStoredProfileContainerAsync()
    {
        await AssureAllProfilesAreContainedInBag();
        
        var uniqueProfiles = new Dictionary<int, clsUserProfile>();
        var profileBags = await GetProfileBagsAndResolveMappedProfiles();
        List<clsUserProfile> totalProfiles = await GetStoredProfilesAsync();

        foreach (var profileBag in profileBags)
        {
            foreach (var profile in profileBag.Profiles)
            {
                // When a profile sits in several bags, the first instance seen is kept.
                if (!uniqueProfiles.ContainsKey(profile.ID))
                {
                    uniqueProfiles.Add(profile.ID, profile);
                }
            }
        }

        List<clsUserProfileBag> containerProfileBags = profileBags;
        var containerProfiles = uniqueProfiles.Select(x => x.Value);

        List<clsUserProfile> profilesWithoutBag = new List<clsUserProfile>();
        foreach (var profile in totalProfiles)
        {
            if (uniqueProfiles.ContainsKey(profile.ID))
            {
            }
            else
                profilesWithoutBag.Add(profile);
        }


        return new clsUserProfileContainer(containerProfileBags, containerProfiles, profilesWithoutBag);
    }

    /// <summary>
    /// Profiles are fetched once and shared by all bags, so bags returned by the same call hold the
    /// same profile instances, and the profile table is not re-read per bag.
    /// </summary>
    private async Task<List<clsUserProfileBag>> GetProfileBagsAndResolveMappedProfiles()
    {
        List<clsUserProfileBag> sameProfileBags = await DBConn.Table<clsUserProfileBag>().ToListAsync();
        var totalProfiles = await GetStoredProfilesAsync();

        foreach (var profileBag in sameProfileBags)
        {
            await SetMappedProfilesForProfileBag(profileBag, totalProfiles);
        }

        return sameProfileBags;
    }

    /// <summary>
    /// Appends to Profiles without clearing it, so it expects a bag whose Profiles collection has
    /// not been filled yet. The shown callers pass bags freshly read from the database.
    /// </summary>
    private async Task<List<clsUserProfile>> SetMappedProfilesForProfileBag(clsUserProfileBag profileBag, List<clsUserProfile>? allProfiles = null)
    {
        allProfiles ??= await GetStoredProfilesAsync();
        var profiles = await GetMappedUserProfiles(profileBag, allProfiles);

        foreach (var profile in profiles)
            profileBag.Profiles.Add(profile);

        return profiles;
    }


    /// <summary>
    /// Mapping rows whose ProfileID matches no stored profile are skipped, for example mappings
    /// left behind after RemoveProfileAsync deleted the profile. The result follows the order of
    /// the mapping rows.
    /// </summary>
    private async Task<List<clsUserProfile>> GetMappedUserProfiles(clsUserProfileBag profileBag, List<clsUserProfile>? allProfiles = null)
    {
        var groupMappings = await DBConn.Table<clsUserProfileBagMapping>().Where(mapping => profileBag.ID == mapping.BagID).ToListAsync();

        allProfiles ??= await GetStoredProfilesAsync();

        var profileDictionary = allProfiles.ToDictionary(x => x.ID, x => x);
        List<clsUserProfile> resultProfiles = new List<clsUserProfile>();
        foreach (var profileID in groupMappings.Select(x => x.ProfileID))
        {
            if (profileDictionary.TryGetValue(profileID, out var profile))
            {
                resultProfiles.Add(profile);
            }
        }

        return resultProfiles;
    }

    /// <summary>
    /// Returns the bags mapped to the profile, with their profiles resolved. An unsaved profile
    /// with ID 0 matches only a mapping row that has ProfileID 0.
    /// </summary>
    public async Task<List<clsUserProfileBag>> GetBagsForProfile(clsUserProfile profile)
    {
        var groupMappings = await DBConn.Table<clsUserProfileBagMapping>().Where(mapping => profile.ID == mapping.ProfileID).ToListAsync();
        var profileBagIDs = groupMappings.Select(x => x.BagID);

        var allProfileBags = await GetProfileBagsAndResolveMappedProfiles();
        return allProfileBags.Where(x => profileBagIDs.Contains(x.ID)).ToList();
    }

    public Task<List<clsUserProfile>> GetStoredProfilesAsync()
    {
        return DBConn.Table<clsUserProfile>().ToListAsync();
    }

    /// <summary>
    /// Syncs the mapping rows to the bag's current Profiles by set difference. For example, stored
    /// mappings {1,2} and Profiles {2,3} insert a mapping for 3 and delete the one for 1. This runs
    /// after the profiles are saved, so their IDs are known.
    /// </summary>
    private async Task UpdateUserGroupMappings(clsUserProfileBag profilebag)
    {
        var profiles = profilebag.Profiles;
        List<clsUserProfileBagMapping> bagMappings = await DBConn.Table<clsUserProfileBagMapping>().Where(mapping => profilebag.ID == mapping.BagID).ToListAsync();

        // An empty Profiles collection deletes every mapping of the bag.
        if (profiles.Count == 0)
        {
            await RemoveUserGroupMappings(bagMappings);
            return;
        }

        var existingProfileIDs = bagMappings.Select(x => x.ProfileID);
        var currentProfileIDs = profiles.Select(x => x.ID);

        var addedProfileIDs = currentProfileIDs.Except(existingProfileIDs);
        var removedProfileIDs = existingProfileIDs.Except(currentProfileIDs);

        foreach (int addedProfileID in addedProfileIDs)
        {
            var newMapping = new clsUserProfileBagMapping
            {
                ProfileID = addedProfileID,
                BagID = profilebag.ID
            };

            await UpdateOrInsertProfileBagMappingsAsync(newMapping);
        }

        foreach (int removedProfileID in removedProfileIDs)
        {
            var removedMapping = bagMappings.Find(x => x.ProfileID == removedProfileID && x.BagID == profilebag.ID);
            if (removedMapping == null)
                continue;

            // Each delete has its own try, so one failed delete does not stop the rest. In
            // RemoveUserGroupMappings, by contrast, the first failure ends the loop.
            try
            {
                await DBConn.DeleteAsync<clsUserProfileBagMapping>(removedMapping.ID);
            }
            catch (Exception ex)
            {
                _Logger.LogError(ex);
            }
        }
    }

    private async Task RemoveUserGroupMappings(List<clsUserProfileBagMapping> mappings)
    {
        try
        {
            foreach (var mapping in mappings)
                await DBConn.DeleteAsync<clsUserProfileBagMapping>(mapping.ID);
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    /// <summary>
    /// Mappings are deleted before the bag, and the profiles themselves are kept. Removing the
    /// Default bag causes a new, empty Default bag to be created, and orphaned profiles are added
    /// back to it on the next AssureAllProfilesAreContainedInBag.
    /// </summary>
    public async Task RemoveProfileBagAsync(clsUserProfileBag profilebag)
    {
        try
        {
            await DBConn.Table<clsUserProfileBagMapping>().DeleteAsync(x => x.BagID == profilebag.ID); // remove mappings
            await DBConn.DeleteAsync(profilebag); // remove bag
            await AssureDefaultProfileBagExists();
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    /// <summary>
    /// ID 0 means the profile was never saved, so there is no row to delete. Its mapping rows are
    /// left in place, and GetMappedUserProfiles skips them.
    /// </summary>
    public async Task RemoveProfileAsync(clsUserProfile profile)
    {
        if (profile.ID == 0)
            return;

        try
        {
            await DBConn.DeleteAsync<clsUserProfile>(profile.ID);
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    /// <summary>
    /// Deletes mappings, then profiles, then bags, and finally recreates an empty Default bag.
    /// There is no try here, so failures reach the caller.
    /// </summary>
    public async Task RemoveAllProfileData()
    {
        await DBConn.DeleteAllAsync<clsUserProfileBagMapping>();
        await DBConn.DeleteAllAsync<clsUserProfile>();
        await DBConn.DeleteAllAsync<clsUserProfileBag>();

        await AssureDefaultProfileBagExists();
    }

    public Task<List<clsStringIntegerKeyVal>> GetStoredStringIntegerValuesAsync()
    {
        return DBConn.Table<clsStringIntegerKeyVal>().ToListAsync();
    }

    /// <summary>
    /// Returns the first row with that key, or null if there is none. The code here does not
    /// enforce unique keys.
    /// </summary>
    public Task<clsStringIntegerKeyVal?> GetStoredStringIntegerValueAsync(string key)
    {
        return DBConn.Table<clsStringIntegerKeyVal>().FirstOrDefaultAsync(x => x.Key == key);
    }

    public Task<List<clsStringStringKeyVal>> GetStoredStringStringValuesAsync()
    {
        return DBConn.Table<clsStringStringKeyVal>().ToListAsync();
    }
    public Task<clsStringStringKeyVal?> GetStoredStringStringValueAsync(string key)
    {
        return DBConn.Table<clsStringStringKeyVal>().FirstOrDefaultAsync(x => x.Key == key);

    }

    public Task<List<clsStringBoolKeyVal>> GetStoredStringBoolValuesAsync()
    {
        return DBConn.Table<clsStringBoolKeyVal>().ToListAsync();
    }

    public Task<clsStringBoolKeyVal?> GetStoredStringBoolValueAsync(string key)
    {
        return DBConn.Table<clsStringBoolKeyVal>().FirstOrDefaultAsync(x => x.Key == key);
    }

    /// <summary>
    /// ID 0 marks a row that has never been stored and is inserted. Any other ID is updated, and
    /// sqlite-net updates zero rows without throwing if that ID is absent.
    /// </summary>
    private async Task UpdateOrInsertProfileBagMappingsAsync(clsUserProfileBagMapping mapping)
    {
        try
        {
            if (mapping.ID != 0)
            {
                await DBConn.UpdateAsync(mapping);
            }
            else
            {
                await DBConn.InsertAsync(mapping);
            }
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }


    /// <summary>
    /// Bags flagged IsDisplayBagOnly cause no writes at all. Otherwise the order is bag, then
    /// profiles, then mappings, so the bag and profile IDs exist before the mapping rows refer to
    /// them. An exception stops the remaining steps and is only logged.
    /// </summary>
    public async Task UpdateOrInsertProfileBagAsync(clsUserProfileBag profilebag)
    {
        try
        {
            if (!profilebag.IsDisplayBagOnly)
            {
                if (profilebag.ID != 0)
                {
                    await DBConn.UpdateAsync(profilebag);
                }
                else
                {
                    await DBConn.InsertAsync(profilebag);
                }

                foreach (var profile in profilebag.Profiles)
                {
                    await UpdateOrInsertProfileAsync(profile);
                }

                await UpdateUserGroupMappings(profilebag);
            }
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    public async Task UpdateOrInsertProfileAsync(clsUserProfile profile)
    {
        try
        {
            if (profile.ID != 0)
            {
                await DBConn.UpdateAsync(profile);
            }
            else
            {
                await DBConn.InsertAsync(profile);
            }
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    /// <summary>
    /// Same ID-0 upsert rule as the other writes. Failures are logged and not rethrown, so the
    /// caller gets no sign that the save failed.
    /// </summary>
    public async Task UpdateOrInsertStringIntValueAsync(clsStringIntegerKeyVal keyVal)
    {
        try
        {
            if (keyVal.ID != 0)
            {
                await DBConn.UpdateAsync(keyVal);
            }
            else
            {
                await DBConn.InsertAsync(keyVal);
            }
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    public async Task UpdateOrInsertStringStringValueAsync(clsStringStringKeyVal keyVal)
    {
        try
        {
            if (keyVal.ID != 0)
            {
                await DBConn.UpdateAsync(keyVal);
            }
            else
            {
                await DBConn.InsertAsync(keyVal);
            }
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    public async Task UpdateOrInsertStringBoolValueAsync(clsStringBoolKeyVal keyVal)
    {
        try
        {
            if (keyVal.ID != 0)
            {
                await DBConn.UpdateAsync(keyVal);
            }
            else
            {
                await DBConn.InsertAsync(keyVal);
            }
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    public async Task<List<MsSqlDockerContainerStartupData>> GetMsSqlDockerContainerStartupData()
    {
        return await DBConn.Table<MsSqlDockerContainerStartupData>().ToListAsync();
    }

    /// <summary>
    /// Returns the first row for that container ID, or null if there is none.
    /// </summary>
    public async Task<MsSqlDockerContainerStartupData?> GetMsSqlDockerContainerStartupData(string containerID)
    {
        return await DBConn.Table<MsSqlDockerContainerStartupData>().FirstOrDefaultAsync(x => x.ContainerID == containerID);
    }

    public async Task UpdateOrInsertMsSqlDockerContainerStartupData(MsSqlDockerContainerStartupData item)
    {
        try
        {
            if (item.ID != 0)
            {
                await DBConn.UpdateAsync(item);
            }
            else
            {
                await DBConn.InsertAsync(item);
            }
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex);
        }
    }

    /// <summary>
    /// Deletes every row with this container ID. Unlike the upsert, it has no try, so exceptions
    /// reach the caller.
    /// </summary>
    public async Task RemoveMsSqlDockerContainerStartupData(string containerID)
    {
        await DBConn.Table<MsSqlDockerContainerStartupData>().DeleteAsync(x => x.ContainerID == containerID);
    }
}
