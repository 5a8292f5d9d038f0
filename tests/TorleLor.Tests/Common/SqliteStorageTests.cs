using System.Reflection;
using SiMon_Classes;
using SiMon_Common;
using SiMon_Common.Exceptions;
using SiMon_Common.Utility;
using SQLite;

namespace TorleLor.Tests.Common;

public sealed class TempDatabaseFolder : IDisposable
{
    // The folder is left for the handlers to create, so the database path lies under a missing folder.
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), $"sqlitetest-{Guid.NewGuid():N}");

    public string DatabasePath => Path.Combine(Folder, "test.db3");

    public void Dispose()
    {
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}

public class SqliteHandlerTests : IDisposable
{
    // Derived as 003's ClientSqliteHandler derives, with its own path.
    private sealed class SettingsHandler(string path) : SqliteHandler(path);

    private sealed class ReadOnlyHandler(string path) : ReadOnlySqliteHandler(path);

    private readonly TempDatabaseFolder _Temp = new();

    public void Dispose() => _Temp.Dispose();

    // Opened and initialised as 003's ClientSqliteStorageService.EnsureDbIsInitialised does.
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
        var when = new DateTime(2024, 3, 4, 5, 6, 7, 890);
        var handler = await OpenAsync();
        await handler.SetBool("flag", true);
        await handler.SetInt("count", 1);
        await handler.SetInt("count", 42);
        await handler.SetDouble("ratio", 0.125);
        await handler.SetString("name", "first");
        await handler.SetString("name", "second");
        await handler.SetDateTime("when", when);
        await handler.CloseDatabaseConnection();

        handler = await OpenAsync();
        Assert.True(await handler.GetBool("flag", false));
        Assert.Equal(42, await handler.GetInt("count", 0));
        Assert.Equal(0.125, await handler.GetDouble("ratio", 0));
        Assert.Equal("second", await handler.GetString("name", ""));
        Assert.Equal(when, await handler.GetDateTime("when", DateTime.MinValue));
        // A key lives in its type's table only, and a missing key gives the default.
        Assert.Equal(-1, await handler.GetInt("name", -1));
        Assert.Equal("none", await handler.GetString("missing", "none"));
        await handler.CloseDatabaseConnection();
    }

    [Fact]
    public async Task BeforeOpening_GettersGiveDefaultsAndSettersThrow()
    {
        var handler = new SettingsHandler(_Temp.DatabasePath);

        Assert.False(await handler.InitialiseDatabaseAsync());
        Assert.Equal(7, await handler.GetInt("count", 7));
        await Assert.ThrowsAsync<DatabaseConnectionException>(() => handler.SetInt("count", 1));
        await Assert.ThrowsAsync<DatabaseConnectionException>(() => handler.SetString("name", "x"));
    }

    [Fact]
    public async Task ReadOnlyHandler_ReadsTheStoredSettingsButCannotWrite()
    {
        var writer = await OpenAsync();
        await writer.SetString("name", "stored");
        await writer.CloseDatabaseConnection();

        var reader = new ReadOnlyHandler(_Temp.DatabasePath);
        reader.OpenDatabaseConnection();
        try
        {
            Assert.Equal("stored", (await reader.DBConn.FindAsync<StringSqliteSetting>("name")).Value);
            await Assert.ThrowsAsync<SQLiteException>(() =>
                reader.DBConn.InsertAsync(new StringSqliteSetting { SettingKey = "other", Value = "x" }));
        }
        finally
        {
            await reader.CloseDatabaseConnection();
        }
    }
}

public class SQLiteLocalStorageHandlerTests : IAsyncLifetime
{
    private readonly TempDatabaseFolder _Temp = new();
    private SQLiteLocalStorageHandler _Storage = null!;

    // The public Instance always uses the file under CommonApplicationData; the internal factory
    // it wraps takes a path, so the tests reach that one to work on a temp file.
    public async Task InitializeAsync()
    {
        var factory = typeof(SQLiteLocalStorageHandler).GetMethod("InitialiseDatabaseAsync",
            BindingFlags.NonPublic | BindingFlags.Static)!;
        _Storage = await (Task<SQLiteLocalStorageHandler>)factory.Invoke(null, [_Temp.DatabasePath])!;
    }

    public async Task DisposeAsync()
    {
        var close = typeof(SQLiteLocalStorageHandler).GetMethod("CloseDatabaseConnection",
            BindingFlags.NonPublic | BindingFlags.Instance)!;
        await (Task)close.Invoke(_Storage, null)!;
        _Temp.Dispose();
    }

    private static clsUserProfile Profile(string login) => clsUserProfile.CreateUser(login, "db.example", true);

    private static int[] ProfileIDs(clsUserProfileBag bag) => bag.Profiles.Select(x => x.ID).Order().ToArray();

    [Fact]
    public async Task Profiles_LandInTheDefaultBag_AndFollowTheBagsTheyAreSavedIn()
    {
        var bags = await _Storage.GetStoredProfileBagsAsync();
        Assert.Equal("Default", Assert.Single(bags).BagName);

        var alice = Profile("alice");
        var bob = Profile("bob");
        await _Storage.UpdateOrInsertProfileAsync(alice);
        await _Storage.UpdateOrInsertProfileAsync(bob);
        Assert.NotEqual(0, alice.ID);

        // Every profile without a bag is put into the default bag.
        var defaultBag = Assert.Single(await _Storage.GetStoredProfileBagsAsync());
        Assert.Equal(new[] { alice.ID, bob.ID }.Order(), ProfileIDs(defaultBag));

        var work = new clsUserProfileBag { BagName = "Work" };
        work.Profiles.Add(alice);
        work.Profiles.Add(Profile("carol"));
        await _Storage.UpdateOrInsertProfileBagAsync(work);
        Assert.Equal(["Default", "Work"], (await _Storage.GetBagsForProfile(alice)).Select(x => x.BagName).Order());
        var container = await _Storage.GetStoredProfileContainerAsync();
        Assert.Equal(3, container.Profiles.Count);
        Assert.Empty(container.ProfilesWithoutBag);

        // Saving the bag with a changed list removes the mapping of the profile taken out.
        work.Profiles.Remove(alice);
        await _Storage.UpdateOrInsertProfileBagAsync(work);
        Assert.Equal(["Default"], (await _Storage.GetBagsForProfile(alice)).Select(x => x.BagName));

        // Removing the default bag brings it back, and the next read places the profiles again.
        await _Storage.RemoveProfileBagAsync(defaultBag);
        bags = await _Storage.GetStoredProfileBagsAsync();
        Assert.Equal(["Default", "Work"], bags.Select(x => x.BagName).Order());
        Assert.Equal(new[] { alice.ID, bob.ID }.Order(), ProfileIDs(bags.Single(x => x.BagName == "Default")));

        await _Storage.RemoveAllProfileData();
        Assert.Empty(await _Storage.GetStoredProfilesAsync());
        Assert.Empty(Assert.Single(await _Storage.GetStoredProfileBagsAsync(), x => x.BagName == "Default").Profiles);
    }

    [Fact]
    public async Task DisplayOnlyBag_IsNeverWritten()
    {
        var bag = new clsUserProfileBag { BagName = "Search results", IsDisplayBagOnly = true };
        bag.Profiles.Add(Profile("dave"));

        await _Storage.UpdateOrInsertProfileBagAsync(bag);

        Assert.Empty(await _Storage.GetStoredProfilesAsync());
        Assert.DoesNotContain(await _Storage.GetStoredProfileBagsAsync(), x => x.BagName == "Search results");
    }

    [Fact]
    public async Task KeyValueTables_InsertNewRowsAndUpdateSavedOnes()
    {
        var number = new clsStringIntegerKeyVal { Key = "zoom", Value = 2 };
        await _Storage.UpdateOrInsertStringIntValueAsync(number);
        number.Value = 3;
        await _Storage.UpdateOrInsertStringIntValueAsync(number);
        await _Storage.UpdateOrInsertStringStringValueAsync(new clsStringStringKeyVal { Key = "theme", Value = "dark" });
        await _Storage.UpdateOrInsertStringBoolValueAsync(new clsStringBoolKeyVal { Key = "grid", Value = true });

        Assert.Equal(3, Assert.Single(await _Storage.GetStoredStringIntegerValuesAsync()).Value);
        Assert.Equal("dark", (await _Storage.GetStoredStringStringValueAsync("theme"))!.Value);
        Assert.True((await _Storage.GetStoredStringBoolValueAsync("grid"))!.Value);
        Assert.Null(await _Storage.GetStoredStringIntegerValueAsync("theme"));
    }
}
