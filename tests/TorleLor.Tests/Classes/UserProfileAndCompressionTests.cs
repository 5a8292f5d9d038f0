/*
 * Covers clsUserProfile and clsUserProfileBag, modWebsocket string compression, and the version
 * compare operator lookup. For profiles, the tests check the base64 identity hashes, the online
 * and local flags set by ProfileType, and case-insensitive filter text that sets each profile's
 * visibility. For compression, they check the output layout, which is a length prefix followed by
 * gzip data, and that broken input decompresses to an empty string.
 */
using System.Text;
using SiMon_Classes;

namespace TorleLor.Tests.Classes;

public class UserProfileTests
{
    /// <summary>
    /// The hashes are base64 of UTF-8 text, so decoding them shows the identity they were built
    /// from.
    /// </summary>
    private static string Decode(string hash) => Encoding.UTF8.GetString(Convert.FromBase64String(hash));

    [Fact]
    public void Hashes_AreBase64OfLowerCaseIdentity_OnlyAdvancedHasPort()
    {
        var profile = clsUserProfile.CreateUser("Admin", "Plant-Server", isRemote: true, hostPort: 8080);
        var otherPort = clsUserProfile.CreateUser("Admin", "Plant-Server", isRemote: true, hostPort: 9090);

        // The mixed-case login and host come out lowercased, joined by '|' after the profile kind.
        Assert.Equal("online|plant-server|admin", Decode(profile.GetSimpleHash()));
        Assert.Equal("online|plant-server|8080|admin", Decode(profile.GetAdvancedHash()));
        // the simple hash is the port-free fallback the stored credentials are migrated from
        Assert.Equal(profile.GetSimpleHash(), otherPort.GetSimpleHash());
        Assert.NotEqual(profile.GetAdvancedHash(), otherPort.GetAdvancedHash());
    }

    [Fact]
    public void ProfileKindFlags_FollowTheProfileType()
    {
        var profile = clsUserProfile.CreateUser("admin", "plant-server", isRemote: true);
        Assert.Equal((true, false), (profile.IsOnlineProfile, profile.IsLocalProfile));
        profile.ProfileType = UserProfileType.Lokal;
        Assert.Equal((false, true), (profile.IsOnlineProfile, profile.IsLocalProfile));
    }

    [Fact]
    public void SimpleHash_WithoutHostOrLogin_IsNull()
    {
        // A profile missing either the host or the login gets no hash at all.
        Assert.Null(new clsUserProfile { LoginName = "admin" }.GetSimpleHash());
        Assert.Null(new clsUserProfile { HostIdentifier = "host" }.GetSimpleHash());
    }

    // A blank filter shows everything; otherwise any text field or the port may contain it, ignoring case.
    [Theory]
    [InlineData("", true)]
    [InlineData("SERVER", true)]
    [InlineData("808", true)]
    [InlineData("nomatch", false)]
    public void ApplyFilterString_SetsVisibility(string filter, bool expected)
    {
        // "SERVER" matches the host ignoring case, and "808" matches inside the port 8080.
        var profile = clsUserProfile.CreateUser("admin", "plant-server", false, "Lab", "Heating", hostPort: 8080);

        // The return value and IsProfileVisible must agree.
        Assert.Equal(expected, profile.ApplyFilterString(filter));
        Assert.Equal(expected, profile.IsProfileVisible);
    }

    [Fact]
    public void BagFilter_BagNameShowsAll_ElseEachProfileDecides()
    {
        var lab = clsUserProfile.CreateUser("admin", "lab-host", false, "Lab");
        var field = clsUserProfile.CreateUser("admin", "field-host", true, "Field");
        var bag = new clsUserProfileBag { BagName = "Site A" };
        bag.Profiles.Add(lab);
        bag.Profiles.Add(field);

        // Only the field profile matches, and the bag reports true because at least one profile
        // does.
        Assert.True(bag.DoesFilterStringApply("field"));
        Assert.Equal((false, true), (lab.IsProfileVisible, field.IsProfileVisible));

        // "site" matches the bag name, which makes every profile in it visible.
        Assert.True(bag.DoesFilterStringApply("site"));
        Assert.Equal((true, true), (lab.IsProfileVisible, field.IsProfileVisible));

        Assert.False(bag.DoesFilterStringApply("nomatch"));
    }
}

public class WebsocketCompressionTests
{
    [Fact]
    public void CompressDecompress_RoundTrip_WithLengthPrefixedGzip()
    {
        string text = MacroTemplateMetaDataTests.Meta + " Wärmepumpe " + new string('x', 2000);

        string packed = modWebsocket.CompressString(text);

        byte[] raw = Convert.FromBase64String(packed);
        // The first four bytes hold the UTF-8 byte count, not the character count: 'ä' takes two
        // bytes, so the two differ.
        Assert.Equal(Encoding.UTF8.GetByteCount(text), BitConverter.ToInt32(raw, 0));
        // Bytes 4 and 5 are the gzip magic number that starts the compressed stream.
        Assert.Equal(new byte[] { 0x1f, 0x8b }, raw[4..6]);
        // The 2000 repeated 'x' characters make the compressed form smaller than the text.
        Assert.True(raw.Length < text.Length);
        Assert.Equal(text, modWebsocket.DecompressString(packed));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("not base64!")]
    [InlineData("AAAAAAAAAAA=")]
    public void Decompress_EmptyOrBroken_GivesEmptyString(string? input)
    {
        Assert.Equal("", modWebsocket.DecompressString(input));
    }
}

public class VersionCompareOperatorTests
{
    [Fact]
    public void OperatorText_IsLookedUp_AndUnknownTextGivesNone()
    {
        Assert.Equal(VersionCompareOperator.NotEqual, VersionCompareOperatorStringExtension.GetVersionCompareOperator("!="));
        // "=>" is not one of the known operator texts, so the lookup gives null.
        Assert.Null(VersionCompareOperatorStringExtension.GetVersionCompareOperator("=>"));
    }
}
