/*
 * Tests three services. ProfileStringService parses strings of the form login@host[:port]/type
 * into login parameters. LocalisationService picks a culture from a stored string, faked by a
 * DispatchProxy that answers every call with one value. DefaultCredentialService keeps a password
 * under two prefixed hash IDs of a profile through an ICredentialHandler, faked by a dictionary.
 */
using System.Reflection;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services;

namespace TorleLor.Tests.Common;

public class ProfileStringServiceTests
{
    private readonly ProfileStringService _Service = new();

    /// <summary>
    /// The login ends at the first '@' and the host keeps any later one; a missing port, or one too
    /// large for an int, gives 80; /1 means Administration and /0 Monitoring.
    /// </summary>
    [Theory]
    [InlineData("admin@db.example:1433/1", "admin", "db.example", 1433, UserProfileType.Administration)]
    [InlineData("viewer@plant-7/0", "viewer", "plant-7", 80, UserProfileType.Monitoring)]
    [InlineData("ops@team@10.0.0.5:8080/1", "ops", "team@10.0.0.5", 8080, UserProfileType.Administration)]
    [InlineData("ops@host:99999999999/0", "ops", "host", 80, UserProfileType.Monitoring)]
    public void ExtendedString_GivesLoginHostPortAndType_PortOptional(string text, string login, string host,
        int port, UserProfileType type)
    {
        // Non-null for these valid strings, so the null-forgiving operator is safe here.
        var parameters = _Service.GetExtendedMatch(text)!;

        Assert.True(_Service.IsExtendedMatch(text));
        Assert.Equal((login, host, port, type),
            (parameters.LoginName, parameters.HostIdentifier, parameters.Port, parameters.ProfileType));
    }

    /// <summary>
    /// Rejected cases are a missing login, a type digit other than 0 or 1, a missing type suffix
    /// and a blank string.
    /// </summary>
    [Theory]
    [InlineData("db.example/1")]
    [InlineData("admin@db.example/2")]
    [InlineData("admin@db.example")]
    [InlineData(" ")]
    public void InvalidExtendedString_IsNoMatch(string text)
    {
        Assert.False(_Service.IsExtendedMatch(text));
        Assert.Null(_Service.GetExtendedMatch(text));
    }
}

public class LocalisationServiceTests
{
    // Storage holding one stored string; GetStoredStringSetting is the only member the service calls.
    public class StoredStringStorage : DispatchProxy
    {
        /// <summary>
        /// The one value returned by the proxy; set through With.
        /// </summary>
        private string _Stored = "";

        /// <summary>
        /// Ignores which method is called and its arguments, and returns the stored string as a
        /// completed Task.
        /// </summary>
        protected override object Invoke(MethodInfo? method, object?[]? args) => Task.FromResult(_Stored);

        public static ILocalStorageService With(string stored)
        {
            // Create returns the interface, so the cast goes through object to reach the proxy
            // class and set its field.
            var storage = Create<ILocalStorageService, StoredStringStorage>();
            ((StoredStringStorage)(object)storage)._Stored = stored;
            return storage;
        }
    }

    [Fact]
    public async Task NothingStored_GivesTheDefaultEnglishCulture()
    {
        // Empty storage falls back to English with the culture en-US.
        var service = new LocalisationService(new MemoryLocalStorageService());

        Assert.Equal(LocalisationType.English, await service.GetStoredLocalisationType());
        Assert.Equal("en-US", (await service.GetStoredCultureInfo()).Name);
        Assert.Equal("en-US", service.GetDefaultCultureInfo().Name);
    }

    [Fact]
    public async Task StoredValue_SelectsItsLocalisation_AndAnUnknownOneSelectsNone()
    {
        var german = new LocalisationService(StoredStringStorage.With("german"));
        // A culture name is stored here instead of a localisation identifier, and it matches no
        // localisation.
        var unknown = new LocalisationService(StoredStringStorage.With("de-DE"));

        Assert.Equal(LocalisationType.German, await german.GetStoredLocalisationType());
        Assert.Equal("de-DE", await german.GetStoredLocalisationIdentifier());
        Assert.Equal("de-DE", (await german.GetStoredCultureInfo()).Name);
        // An unknown stored value gives a null helper rather than a default one.
        Assert.Null(await unknown.GetStoredLocalisationHelper());
    }
}

public class CredentialServiceTests
{
    /// <summary>
    /// Keeps only the password, keyed by ID; the username is dropped.
    /// </summary>
    private sealed class DictionaryCredentialHandler : ICredentialHandler
    {
        public Dictionary<string, string> Store { get; } = [];

        public bool TryReadCredential(string id, out string password) => Store.TryGetValue(id, out password!);
        public void WriteCredential(string id, string username, string password) => Store[id] = password;
        public bool DeleteCredential(string id) => Store.Remove(id);
        public List<string> GetCredentialIDs() => Store.Keys.ToList();
    }

    private static readonly clsUserProfile Profile = clsUserProfile.CreateUser("alice", "db.example", true, hostPort: 1433);
    /// <summary>
    /// Both IDs are the service prefix followed by a hash of the profile, one advanced and one
    /// simple.
    /// </summary>
    private static readonly string AdvancedID = "SiMonEnv//" + Profile.GetAdvancedHash();
    private static readonly string SimpleID = "SiMonEnv//" + Profile.GetSimpleHash();

    [Fact]
    public void Password_IsKeptUnderBothIDs_ReadBack_AndRemoved()
    {
        var handler = new DictionaryCredentialHandler();
        var service = new DefaultCredentialService(handler);
        // A foreign entry without the prefix shows which entries the service leaves alone.
        handler.Store["OtherApp//x"] = "keep";

        service.WriteCredentials(Profile, "secret");

        // Writing stores the password under both IDs; sorting makes the comparison independent of
        // dictionary order.
        Assert.Equal(new[] { AdvancedID, SimpleID, "OtherApp//x" }.Order(), handler.Store.Keys.Order());
        Assert.Equal("secret", service.ReadCredentials(Profile));
        service.RemoveStoredCredentials(Profile);
        // After removal the try-read fails and leaves the out value null.
        Assert.False(service.TryReadCredentials(Profile, out var password));
        Assert.Null(password);

        // Removing all takes only the entries with the service's own prefix.
        service.WriteCredentials(Profile, "secret");
        // Removing without a profile deletes every entry with the service prefix.
        service.RemoveStoredCredentials();
        Assert.Equal(["OtherApp//x"], handler.Store.Keys);
    }

    [Fact]
    public void Reading_PrefersTheAdvancedID_AndMigratesAPasswordFoundOnlyUnderTheSimpleID()
    {
        var handler = new DictionaryCredentialHandler();
        var service = new DefaultCredentialService(handler);
        handler.Store[SimpleID] = "old";

        // A password found only under the simple ID is returned and copied to the advanced ID.
        Assert.Equal("old", service.ReadCredentials(Profile));
        Assert.Equal("old", handler.Store[AdvancedID]);

        handler.Store[AdvancedID] = "new";
        // Once both IDs exist, the advanced one wins.
        Assert.Equal("new", service.ReadCredentials(Profile));
    }

    [Fact]
    public void WithTheMemoryHandler_NothingIsKept()
    {
        var service = new DefaultCredentialService(new MemoryCredentialHandler());

        service.WriteCredentials(Profile, "secret");

        // The memory handler keeps nothing, so a password written a moment ago reads back as null.
        Assert.Null(service.ReadCredentials(Profile));
    }
}
