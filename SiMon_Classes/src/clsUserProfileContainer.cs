/*
 * Bundles bags, profiles and profiles without a bag into three lists the container owns, copying
 * the supplied sequences at construction. The three Has flags are set only then, from the input,
 * and keep those values when the lists are later changed through the exposed List properties.
 * Equals compares flags and counts, then looks for each element in the other container's matching
 * list.
 */
using System.Diagnostics;

namespace SiMon_Classes;

public class clsUserProfileContainer : IEquatable<clsUserProfileContainer>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _HasProfiles;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _HasProfileBags;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _HasProfilesWithoutBag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<clsUserProfile> _Profiles;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<clsUserProfileBag> _ProfileBags;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<clsUserProfile> _ProfilesWithoutBag;

    /// <summary>
    /// Each argument may be null or empty; the matching list then stays empty and its flag false. A
    /// non-empty sequence is enumerated twice, once by AddRange and once by Count().
    /// </summary>
    public clsUserProfileContainer(IEnumerable<clsUserProfileBag> profileBags = null, IEnumerable<clsUserProfile> profiles = null, IEnumerable<clsUserProfile> profilesWithoutBag = null)
    {
        _Profiles = new List<clsUserProfile>();
        _ProfileBags = new List<clsUserProfileBag>();
        _ProfilesWithoutBag = new List<clsUserProfile>();

        if (!modCollectionExtensions.IsNullOrEmpty(profileBags))
        {
            ProfileBags.AddRange(profileBags);
            _HasProfileBags = profileBags.Count() > 0;
        }

        if (!modCollectionExtensions.IsNullOrEmpty(profiles))
        {
            Profiles.AddRange(profiles);
            _HasProfiles = profiles.Count() > 0;
        }

        if (!modCollectionExtensions.IsNullOrEmpty(profilesWithoutBag))
        {
            ProfilesWithoutBag.AddRange(profilesWithoutBag);
            _HasProfilesWithoutBag = profilesWithoutBag.Count() > 0;
        }
    }

    public bool HasProfiles => _HasProfiles;

    public bool HasProfileBags => _HasProfileBags;

    public bool HasProfilesWithoutBag => _HasProfilesWithoutBag;

    public List<clsUserProfile> Profiles => _Profiles;

    public List<clsUserProfileBag> ProfileBags => _ProfileBags;

    public List<clsUserProfile> ProfilesWithoutBag => _ProfilesWithoutBag;


    /// <summary>
    /// Falls ein Profil wichtige Änderungen hat, müssen diese auch hier mit aufgenommen werden
    /// </summary>
    public bool Equals(clsUserProfileContainer other)
    {
        // HasProfilesWithoutBag and the size of ProfilesWithoutBag are compared as well; that list is
        // then checked by membership below.
        if (HasProfiles != other.HasProfiles) return false;

        if (HasProfileBags != other.HasProfileBags) return false;

        if (HasProfilesWithoutBag != other.HasProfilesWithoutBag) return false;

        if (ProfilesWithoutBag.Count != other.ProfilesWithoutBag.Count) return false;

        if (Profiles.Count != other.Profiles.Count) return false;

        if (ProfileBags.Count != other.ProfileBags.Count) return false;

        foreach (clsUserProfile profile in Profiles)
        {
            clsUserProfile otherProfile = other.Profiles.FirstOrDefault(x => x.Equals(profile));

            if (otherProfile == null) return false;
        }

        foreach (clsUserProfile profile in ProfilesWithoutBag)
        {
            clsUserProfile otherProfile = other.ProfilesWithoutBag.FirstOrDefault(x => x.Equals(profile));

            if (otherProfile == null) return false;
        }

        // Bags are matched through clsUserProfileBag.Equals, so a bag with a different ID fails
        // even when its content is equal.
        foreach (clsUserProfileBag profileBag in ProfileBags)
        {
            clsUserProfileBag otherBag = other.ProfileBags.FirstOrDefault(x => x.Equals(profileBag));

            if (otherBag == null)
                return false;
        }

        return true;
    }
}
