/*
 * Holds a named bag of user profiles that is stored as a SQLite-net row, reports changes to bound
 * views through property change events, and is serialized with Newtonsoft.Json. Only ID, name and
 * the two visibility and default flags map to table columns; the profile list and the display
 * flags are marked Ignore, so profiles reach a bag by other means. Bags can be compared, shallow
 * or deep copied, and filtered by text, where filtering first resets every profile's filter state
 * and then lets each profile decide whether it matches. IsSystemBag and IsDisplayBagOnly together
 * decide IsEditable.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using SQLite;

namespace SiMon_Classes;

public class clsUserProfileBag : INotifyPropertyChanged, IEquatable<clsUserProfileBag>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _ID;

    private string _BagName;

    private bool _IsBagVisible;

    private bool _IsDefaultBag;

    /// <summary>
    /// Created empty by the constructor, so ProfileCount and HasProfiles work on a new bag.
    /// </summary>
    private ObservableCollection<clsUserProfile> _Profiles;

    private bool _IsVisibleToFilter;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _IsDisplayBagOnly;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _IsSystemBag;

    public clsUserProfileBag()
    {
        _Profiles = new ObservableCollection<clsUserProfile>();
        // A new bag counts as matching until a filter call says otherwise.
        _IsVisibleToFilter = true;
    }

    /// <summary>
    /// SQLite-net assigns the key on insert, so a new bag reads 0 until it is saved.
    /// </summary>
    [PrimaryKey]
    [AutoIncrement]
    public int ID
    {
        get => _ID;
        set => _ID = value;
    }

    public string BagName
    {
        get { return _BagName; }
        set
        {
            _BagName = value;
            RaisePropertyChanged("BagName");
        }
    }

    public bool IsBagVisible
    {
        get { return _IsBagVisible; }
        set
        {
            _IsBagVisible = value;
            RaisePropertyChanged("IsBagVisible");
        }
    }

    public bool IsDefaultBag
    {
        get { return _IsDefaultBag; }
        set
        {
            _IsDefaultBag = value;
            RaisePropertyChanged("IsDefaultBag");
        }
    }

    [Ignore]
    public ObservableCollection<clsUserProfile> Profiles
    {
        get { return _Profiles; }
        set
        {
            _Profiles = value;
            RaisePropertyChanged("Profiles");
        }
    }

    /// <summary>
    /// Computed from Profiles on every read and raises no change event of its own; unlike
    /// HasProfiles it is still written to JSON.
    /// </summary>
    [Ignore]
    public int ProfileCount => Profiles.Count;

    [Ignore]
    [JsonIgnore]
    public bool HasProfiles => Profiles.Count > 0;

    [Ignore]
    [JsonIgnore]
    public bool IsVisibleToFilter
    {
        get { return _IsVisibleToFilter; }
        set
        {
            _IsVisibleToFilter = value;
            RaisePropertyChanged("IsVisibleToFilter");
        }
    }

    [Ignore]
    public bool IsDisplayBagOnly
    {
        get => _IsDisplayBagOnly;
        set => _IsDisplayBagOnly = value;
    }

    [Ignore]
    public bool IsSystemBag
    {
        get => _IsSystemBag;
        set => _IsSystemBag = value;
    }

    /// <summary>
    /// Falls ein Profil wichtige Änderungen hat, müssen diese auch hier mit aufgenommen werden
    /// </summary>
    public bool Equals(clsUserProfileBag other)
    {
        if (other == null) return false;

        // Bags with different IDs never compare equal, whatever their content.
        if (!(ID == other.ID)) return false;

        bool groupEqual = (BagName == other.BagName);
        bool defaultGroupEqual = (IsDefaultBag == other.IsDefaultBag);
        bool visibilityEqual = (IsBagVisible == other.IsBagVisible);
        bool profilesCountEqual = (ProfileCount == other.ProfileCount);

        // IsSystemBag, IsDisplayBagOnly and IsVisibleToFilter take no part in equality.
        if (!(groupEqual && defaultGroupEqual && visibilityEqual && profilesCountEqual)) return false;

        // With equal counts, each profile here must find a profile in the other bag for which
        // clsUserProfile.Equals holds.
        foreach (clsUserProfile profile in Profiles)
        {
            clsUserProfile otherProfile = other.Profiles.FirstOrDefault(x => x.Equals(profile));

            if (otherProfile == null) return false;
        }

        return true;
    }

    public clsUserProfileBag ShallowCopy()
    {
        return (clsUserProfileBag)this.MemberwiseClone();
    }

    public clsUserProfileBag DeepClone()
    {
        // ShallowCopy shares this bag's Profiles instance, so the copy gets a new collection built
        // from cloned profiles; without that, list changes on one bag would show in the other.
        List<clsUserProfile> clonedProfiles = clsUserProfileExtensions.Clone(Profiles);

        clsUserProfileBag cb = ShallowCopy();
        cb.Profiles = new ObservableCollection<clsUserProfile>(clonedProfiles);

        return cb;
    }

    public void ResetStatusVariables()
    {
        clsUserProfileExtensions.ResetStatusVariables(Profiles);
    }

    public bool DoesFilterStringApply(string filter)
    {
        // The reset runs before the early returns, so an empty filter or a bag-name hit leaves
        // every profile in its reset state.
        ResetProfilesFilter();

        if (string.IsNullOrWhiteSpace(filter))
            return true;

        // A match on the bag name lets the whole bag pass without asking any profile.
        if (modStringExtensions.ContainsInvariant(BagName, filter))
            return true;

        bool isAnyProfileIncludingFilter = ApplyProfilesFilter(filter);

        return isAnyProfileIncludingFilter;
    }

    private bool ApplyProfilesFilter(string filter)
    {
        bool isAnyProfileIncludingFilter = false;

        // Every profile is visited with no early exit, so each one gets its own filter result;
        // with profile A matching and B not, the result is true and both carry their state.
        foreach (clsUserProfile profile in Profiles)
        {
            bool isProfileIncludingFilter = profile.ApplyFilterString(filter);

            if (isProfileIncludingFilter) isAnyProfileIncludingFilter = true;
        }

        return isAnyProfileIncludingFilter;
    }

    /// <summary>
    /// Returns true if the element itself or one of the children are including the filter string
    /// </summary>
    public bool FilterGroup(string filter)
    {
        // Same checks as DoesFilterStringApply, but when the search reaches the profiles, those
        // that do not match are removed.
        ResetProfilesFilter();

        if (string.IsNullOrWhiteSpace(filter))
            return true;

        if (modStringExtensions.ContainsInvariant(BagName, filter))
            return true;

        bool isAnyProfileIncludingFilter = FilterProfiles(filter);

        return isAnyProfileIncludingFilter;
    }

    private bool FilterProfiles(string filter)
    {
        bool isAnyProfileIncludingFilter = false;

        // Removal waits until after the loop, since changing an ObservableCollection during
        // foreach throws InvalidOperationException.
        List<clsUserProfile> toRemove = new List<clsUserProfile>();

        foreach (clsUserProfile profile in Profiles)
        {
            bool isProfileIncludingFilter = profile.ApplyFilterString(filter);

            if (isProfileIncludingFilter) isAnyProfileIncludingFilter = true;
            else
            {
                toRemove.Add(profile);
            }
        }

        foreach (clsUserProfile r in toRemove)
        {
            // Removed profiles are gone from this bag's collection; a later call with a wider or
            // empty filter does not bring them back.
            Profiles.Remove(r);
        }

        return isAnyProfileIncludingFilter;
    }

    private void ResetProfilesFilter()
    {
        foreach (clsUserProfile profile in Profiles)
        {
            profile.ResetFilterProperty();
        }
    }

    /// <summary>
    /// A system bag or a display-only bag is not editable; every other bag is.
    /// </summary>
    public bool IsEditable()
    {
        if (IsSystemBag) return false;

        if (IsDisplayBagOnly) return false;

        return true;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Pairs a hash string with a profile; both are fixed at construction and read-only afterwards.
    /// </summary>
    public class ProfileHashHelper
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Hash;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private clsUserProfile _Profile;

        public string Hash => _Hash;

        public clsUserProfile Profile => _Profile;

        public ProfileHashHelper(string hash, clsUserProfile profile)
        {
            _Hash = hash;
            _Profile = profile;
        }
    }
}
