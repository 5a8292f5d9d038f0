/*
 * Exercises the SQLite-backed settings and local-storage handlers against a throwaway database
 * file in a per-test temp folder. TempDatabaseFolder gives each test class instance its own folder
 * and removes it on dispose. The settings tests open a handler, initialise it, write typed values,
 * then close and reopen to prove the values persist; they also check behaviour before opening and
 * through a read-only connection. The storage tests reach the non-public factory that takes a
 * path, and the non-public close method, by reflection, so each test gets a fresh store that is
 * closed before its folder is deleted.
 */
using System.Reflection;
using SiMon_Classes;
using SiMon_Common;
using SiMon_Common.Exceptions;
using SiMon_Common.Utility;
using SQLite;

namespace TorleLor.Tests.Common;

// The handlers create the missing folder themselves.
public sealed class TempDatabaseFolder : IDisposable
{
    /// <summary>
    /// A GUID in N format (32 hex digits, no hyphens) makes the folder name unique per instance, so
    /// two instances do not share a database file.
    /// </summary>
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), $"sqlitetest-{Guid.NewGuid():N}");
    public string DatabasePath => Path.Combine(Folder, "test.db3");
    /// <summary>
    /// The recursive delete removes the database file and anything else written into the folder; it
    /// is skipped when no handler ever created the folder.
    /// </summary>
    public void Dispose() { if (Directory.Exists(Folder)) Directory.Delete(Folder, true); }
}

public class SqliteHandlerTests : IDisposable
{
    // Derived as 003's ClientSqliteHandler is; opened and initialised as its storage service does.
    private sealed class SettingsHandler(string path) : SqliteHandler(path);
    private sealed class ReadOnlyHandler(string path) : ReadOnlySqliteHandler(path);

    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own folder, and
    /// Dispose deletes it afterwards.
    /// </summary>
    private readonly TempDatabaseFolder _Temp = new();
    public void Dispose() => _Temp.Dispose();

    /// <summary>
    /// Opens and initialises a handler and asserts that initialisation reports success; the tests
    /// close it before reopening the same file.
    /// </summary>
    private async Task<SettingsHandler> OpenAsync()
    {
        var handler = new SettingsHandler(_Temp.DatabasePath);
        handler.OpenDatabaseConnection();
        Assert.True(await handler.InitialiseDatabaseAsync());
        return handler;
    }

    [Fact]
    public async Task TypedSettings_AreStoredUpdatedAndKeptAcrossReopening()
    {
        // Milliseconds are included so the round trip checks that sub-second precision survives
        // storage.
        var when = new DateTime(2024, 3, 4, 5, 6, 7, 890);
        var handler = await OpenAsync();
        await handler.SetBool("flag", true);
        await handler.SetInt("count", 1);
        // Writing the same key twice checks that a set replaces the stored value; the later value
        // 42 is what the reopened handler reads.
        await handler.SetInt("count", 42);
        await handler.SetDouble("ratio", 0.125);
        await handler.SetString("name", "first");
        await handler.SetString("name", "second");
        await handler.SetDateTime("when", when);
        // Reopening a new handler on the same path proves that the values come from the file, not
        // from in-memory state.
        await handler.CloseDatabaseConnection();

        handler = await OpenAsync();
        Assert.True(await handler.GetBool("flag", false));
        Assert.Equal(42, await handler.GetInt("count", 0));
        Assert.Equal(0.125, await handler.GetDouble("ratio", 0));
        Assert.Equal("second", await handler.GetString("name", ""));
        Assert.Equal(when, await handler.GetDateTime("when", DateTime.MinValue));
        // A key lives in its type's table only; a missing key gives the default.
        Assert.Equal(-1, await handler.GetInt("name", -1));
        Assert.Equal("none", await handler.GetString("missing", "none"));
        await handler.CloseDatabaseConnection();
    }

    [Fact]
    public async Task BeforeOpening_GettersGiveDefaultsAndSettersThrow()
    {
        // Constructed but never opened, so no connection exists.
        var handler = new SettingsHandler(_Temp.DatabasePath);

        // Without an open connection, initialisation reports false instead of throwing, and reads
        // fall back to the supplied default of 7.
        Assert.False(await handler.InitialiseDatabaseAsync());
        Assert.Equal(7, await handler.GetInt("count", 7));
        // Writes without a connection raise DatabaseConnectionException rather than being silently
        // dropped.
        await Assert.ThrowsAsync<DatabaseConnectionException>(() => handler.SetInt("count", 1));
    }

    [Fact]
    public async Task ReadOnlyHandler_ReadsTheStoredSettingsButCannotWrite()
    {
        var writer = await OpenAsync();
        await writer.SetString("name", "stored");
        await writer.CloseDatabaseConnection();

        // The read-only handler opens the file the writer created and closed, then reads through
        // the raw DBConn, with StringSqliteSetting rows keyed by setting name.
        var reader = new ReadOnlyHandler(_Temp.DatabasePath);
        reader.OpenDatabaseConnection();
        Assert.Equal("stored", (await reader.DBConn.FindAsync<StringSqliteSetting>("name")).Value);
        // An insert over the read-only connection is rejected by SQLite itself with
        // SQLiteException.
        await Assert.ThrowsAsync<SQLiteException>(() => reader.DBConn.InsertAsync(new StringSqliteSetting { SettingKey = "x", Value = "x" }));
        await reader.CloseDatabaseConnection();
    }
}

public class SQLiteLocalStorageHandlerTests : IAsyncLifetime
{
    private readonly TempDatabaseFolder _Temp = new();
    /// <summary>
    /// Assigned in InitializeAsync before any test body runs; the null-forgiving initialiser only
    /// silences the nullable warning.
    /// </summary>
    private SQLiteLocalStorageHandler _Storage = null!;

    // Instance always uses CommonApplicationData; the internal factory behind it takes a path.
    public async Task InitializeAsync()
    {
        // Finds the non-public static InitialiseDatabaseAsync, which takes a path, and awaits the
        // handler task it returns. If the method is not found, the null-forgiving operator lets
        // the next call throw, so setup fails.
        var factory = typeof(SQLiteLocalStorageHandler).GetMethod("InitialiseDatabaseAsync", BindingFlags.NonPublic | BindingFlags.Static)!;
        _Storage = await (Task<SQLiteLocalStorageHandler>)factory.Invoke(null, [_Temp.DatabasePath])!;
    }

    public async Task DisposeAsync()
    {
        // The store is closed through its non-public instance method before the folder is deleted,
        // so the database file is not held open when Directory.Delete runs.
        var close = typeof(SQLiteLocalStorageHandler).GetMethod("CloseDatabaseConnection", BindingFlags.NonPublic | BindingFlags.Instance)!;
        await (Task)close.Invoke(_Storage, null)!;
        _Temp.Dispose();
    }

    /// <summary>
    /// Builds a new, unsaved profile whose ID stays 0 until UpdateOrInsertProfileAsync stores it,
    /// which the NotEqual check below relies on.
    /// </summary>
    private static clsUserProfile Profile(string login) => clsUserProfile.CreateUser(login, "db.example", true);

    /// <summary>
    /// Sorting the IDs lets bag contents be compared whatever order storage returns them in.
    /// </summary>
    private static int[] ProfileIDs(clsUserProfileBag bag) => bag.Profiles.Select(x => x.ID).Order().ToArray();

    [Fact]
    public async Task Profiles_LandInTheDefaultBag_AndFollowTheBagsTheyAreSavedIn()
    {
        // A fresh store already holds exactly one bag, named Default.
        Assert.Equal("Default", Assert.Single(await _Storage.GetStoredProfileBagsAsync()).BagName);
        var alice = Profile("alice");
        var bob = Profile("bob");
        await _Storage.UpdateOrInsertProfileAsync(alice);
        await _Storage.UpdateOrInsertProfileAsync(bob);
        Assert.NotEqual(0, alice.ID);

        // Profiles without a bag go into the default bag.
        var defaultBag = Assert.Single(await _Storage.GetStoredProfileBagsAsync());
        Assert.Equal(new[] { alice.ID, bob.ID }.Order(), ProfileIDs(defaultBag));

        // The Work bag holds one saved and one unsaved profile; saving the bag also stores the new
        // one, giving three profiles, each in at least one bag.
        var work = new clsUserProfileBag { BagName = "Work", Profiles = { alice, Profile("carol") } };
        await _Storage.UpdateOrInsertProfileBagAsync(work);
        Assert.Equal(["Default", "Work"], (await _Storage.GetBagsForProfile(alice)).Select(x => x.BagName).Order());
        var container = await _Storage.GetStoredProfileContainerAsync();
        Assert.Equal(3, container.Profiles.Count);
        Assert.Empty(container.ProfilesWithoutBag);

        // Saving the bag with a shorter list removes the mapping.
        work.Profiles.Remove(alice);
        await _Storage.UpdateOrInsertProfileBagAsync(work);
        Assert.Equal(["Default"], (await _Storage.GetBagsForProfile(alice)).Select(x => x.BagName));

        // A removed default bag comes back, and the next read places the profiles again.
        await _Storage.RemoveProfileBagAsync(defaultBag);
        // Reading the bags recreates Default and puts back into it the two profiles that are in no
        // other bag.
        var bags = await _Storage.GetStoredProfileBagsAsync();
        Assert.Equal(["Default", "Work"], bags.Select(x => x.BagName).Order());
        Assert.Equal(new[] { alice.ID, bob.ID }.Order(), ProfileIDs(bags.Single(x => x.BagName == "Default")));

        // Clearing all profile data empties the profiles, but a Default bag still appears, with no
        // members.
        await _Storage.RemoveAllProfileData();
        Assert.Empty(await _Storage.GetStoredProfilesAsync());
        Assert.Empty(Assert.Single(await _Storage.GetStoredProfileBagsAsync(), x => x.BagName == "Default").Profiles);
    }

    [Fact]
    public async Task DisplayOnlyBag_IsNeverWritten()
    {
        // IsDisplayBagOnly marks a bag meant for display; saving it stores neither the bag nor its
        // profile.
        var bag = new clsUserProfileBag { BagName = "Found", IsDisplayBagOnly = true, Profiles = { Profile("dave") } };

        await _Storage.UpdateOrInsertProfileBagAsync(bag);

        Assert.Empty(await _Storage.GetStoredProfilesAsync());
        Assert.Equal("Default", Assert.Single(await _Storage.GetStoredProfileBagsAsync()).BagName);
    }

    [Fact]
    public async Task KeyValueTables_InsertNewRowsAndUpdateSavedOnes()
    {
        // Saving the same object again after changing Value updates its row, so a single row
        // holding 3 remains.
        var number = new clsStringIntegerKeyVal { Key = "zoom", Value = 2 };
        await _Storage.UpdateOrInsertStringIntValueAsync(number);
        number.Value = 3;
        await _Storage.UpdateOrInsertStringIntValueAsync(number);
        await _Storage.UpdateOrInsertStringStringValueAsync(new clsStringStringKeyVal { Key = "theme", Value = "dark" });
        await _Storage.UpdateOrInsertStringBoolValueAsync(new clsStringBoolKeyVal { Key = "grid", Value = true });

        Assert.Equal(3, Assert.Single(await _Storage.GetStoredStringIntegerValuesAsync()).Value);
        Assert.Equal("dark", (await _Storage.GetStoredStringStringValueAsync("theme"))!.Value);
        Assert.True((await _Storage.GetStoredStringBoolValueAsync("grid"))!.Value);
        // Lookups go per table, so a key stored only as a string gives null from the integer
        // table.
        Assert.Null(await _Storage.GetStoredStringIntegerValueAsync("theme"));
    }
}
