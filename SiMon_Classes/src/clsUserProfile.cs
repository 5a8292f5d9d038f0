/*
 * Represents a connection profile (host, login, port, local or online type) that SQLite and
 * Json.NET persist and that raises INotifyPropertyChanged notifications. The CommunityToolkit
 * source generator turns each [ObservableProperty] field into a public property. The generated
 * ProfileType setter calls OnProfileTypeChanged, which keeps the cached IsOnlineProfile and
 * IsLocalProfile flags in step. Profiles come from CreateUser or from pipe-separated text lines,
 * can be compared by two equality rules and encoded into Base64 identity strings. A search text
 * drives IsProfileVisible, and clsUserProfileExtensions applies copying and resetting to whole
 * collections.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommunityToolkit.Mvvm.ComponentModel;
using SQLite;
using System.Text.RegularExpressions;

namespace SiMon_Classes
{
    [JsonObject]
    public partial class clsUserProfile : ObservableObject, IEquatable<clsUserProfile>
    {
        /// <summary>
        /// SQLite assigns this key on insert. UpdateProfileData copies it, so an updated profile
        /// takes over the other's database identity.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int ID { get; set; }
        /// <summary>
        /// The generator creates a public ProfileGroup property from this field; the property:
        /// target puts JsonProperty on that generated property instead of on the field.
        /// </summary>
        [ObservableProperty]
        [property: JsonProperty]
        private string _ProfileGroup;
        [ObservableProperty]
        [property: JsonProperty]
        private string _LoginName;
        [ObservableProperty]
        [property: JsonProperty]
        private string _DisplayName;
        [ObservableProperty]
        [property: JsonProperty]
        private string _HostIdentifier;
        [ObservableProperty]
        [property: JsonProperty]
        private bool _ForceRouterConnection;
        [ObservableProperty]
        [property: JsonProperty]
        private bool _UseQuickSave;

        /// <summary>
        /// Defaults to 80 in the constructor. It counts in Equals and GetAdvancedHash but not in
        /// GetSimpleHash or Equals_Xamarin.
        /// </summary>
        [ObservableProperty]
        [property: JsonProperty]
        private int _Port;
        /// <summary>
        /// The generated setter raises change notifications and calls OnProfileTypeChanged only
        /// when the new value differs from the old one.
        /// </summary>
        [ObservableProperty]
        [property: JsonProperty]
        private UserProfileType _ProfileType;

        [ObservableProperty]
        [property: JsonProperty]
        private bool _IsFavorited;
        [ObservableProperty]
        [property: JsonProperty]
        private bool _IsStartupProfile;

        /// <summary>
        /// Excluded from SQLite by Ignore. ApplyFilterString sets it to the filter result, and
        /// ResetFilterProperty sets it back to true.
        /// </summary>
        [ObservableProperty]
        [property: JsonProperty]
        [property: JsonIgnore]
        [property: Ignore]
        private bool _IsProfileVisible;

        /// <summary>
        /// Not stored in SQLite. ResetStatusVariables clears it to false.
        /// </summary>
        [ObservableProperty]
        [property: JsonProperty]
        [property: JsonIgnore]
        [property: Ignore]
        private bool _IsSelected;

        /// <summary>
        /// DateTime.MinValue marks a profile with no recorded login; the constructor and
        /// ResetStatusVariables both set that value.
        /// </summary>
        [ObservableProperty]
        [property: JsonProperty]
        private DateTime _LastProfileLogin;

        /// <summary>
        /// Derived from DisplayName on every read and not stored, which is why UpdateProfileData
        /// raises its change notification explicitly.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string ProfileShortcut
        {
            get
            {
                string dn = DisplayName;
                string shortcut = "";

                // A null or blank name, or a one-character name, gives "#", because Substring(0,
                // 2) needs at least two characters.
                if (string.IsNullOrWhiteSpace(dn) || dn.Length < 2)
                    shortcut = "#";
                else
                {
                    // For example, "kitchen" gives "KI"; longer names are cut to their first two
                    // characters.
                    shortcut = dn.Substring(0, 2).ToUpper();
                }

                return shortcut;
            }
        }
        /// <summary>
        /// Set in the constructor from the default ProfileType and again whenever ProfileType changes.
        /// </summary>
        private bool _IsOnlineProfile;
        /// <summary>
        /// Read-only view of a cached flag that changes without raising its own change
        /// notification.
        /// </summary>
        public bool IsOnlineProfile { get => _IsOnlineProfile; }

        private bool _IsLocalProfile;
        public bool IsLocalProfile { get => _IsLocalProfile; }

        /// <summary>
        /// Both flags become false for any type other than Online or Lokal.
        /// </summary>
        partial void OnProfileTypeChanged(UserProfileType value)
        {
            _IsOnlineProfile = value == UserProfileType.Online;
            _IsLocalProfile = value == UserProfileType.Lokal;
        }

        /// <summary>
        /// Creates a new profile fior the app.
        /// </summary>
        public clsUserProfile()
        {
            this.Port = 80;
            this.IsProfileVisible = true;
            this.LastProfileLogin = DateTime.MinValue;

            // The change hook does not run for the default ProfileType, because nothing changes,
            // so the flags are derived here for a new profile.
            _IsOnlineProfile = this.ProfileType == UserProfileType.Online;
            _IsLocalProfile = this.ProfileType == UserProfileType.Lokal;
        }

        /// <summary>
        /// Identity is ProfileType, HostIdentifier, Port and LoginName with case-sensitive ordinal
        /// string comparison; DisplayName and ProfileGroup are ignored. Passing null throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(clsUserProfile other)
        {
            return (this.ProfileType == other.ProfileType && string.Equals(this.HostIdentifier, other.HostIdentifier) && object.Equals(this.Port, other.Port) && string.Equals(this.LoginName, other.LoginName));
        }

        public bool Equals_Xamarin(clsUserProfile other)
        {
            // Compares the strings case-insensitively, adds DisplayName and ProfileGroup, and
            // leaves Port out, so two profiles can be equal here and differ under Equals, or the
            // other way round.
            return (this.ProfileType == other.ProfileType && string.Equals(this.HostIdentifier, other.HostIdentifier, StringComparison.InvariantCultureIgnoreCase) && string.Equals(this.LoginName, other.LoginName, StringComparison.InvariantCultureIgnoreCase) && string.Equals(this.DisplayName, other.DisplayName, StringComparison.InvariantCultureIgnoreCase) && string.Equals(this.ProfileGroup, other.ProfileGroup, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Generates a hash used to identify the being login credentials and server ressources. Base64-Encoded
        /// </summary>
        /// <returns></returns>
        public string GetSimpleHash()
        {

            StringBuilder sb = new StringBuilder();

            // Returns null when either value is null. The | operator evaluates both null checks,
            // which is harmless because they only read properties.
            if (this.HostIdentifier is null | this.LoginName is null)
                return null;

            // ProfileType Online, host "Box" and login "Admin" give "online|box|admin". ToLower
            // makes the result case-insensitive before Base64 encoding of the UTF-8 bytes.
            sb.Append(ProfileType.ToString().ToLower()).Append("|").Append(HostIdentifier.ToLower()).Append("|").Append(LoginName.ToLower());

            string src = sb.ToString();
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(src));

        }

        /// <summary>
        /// Generates a hash used to identify the being advanced profile data. Base64-Encoded
        /// </summary>
        /// <returns></returns>
        public string GetAdvancedHash()
        {
            StringBuilder sb = new StringBuilder();

            if (this.HostIdentifier is null | this.LoginName is null)
                return null;

            // Same as GetSimpleHash with the port inserted, for example "online|box|80|admin", so
            // profiles that differ only by port get different results.
            sb.Append(ProfileType.ToString().ToLower()).Append("|").Append(HostIdentifier.ToLower()).Append("|").Append(Port).Append("|").Append(LoginName.ToLower());

            string src = sb.ToString();
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(src));
        }

        public void UpdateProfileData(clsUserProfile other)
        {

            // Each assignment goes through the generated setter, which raises a notification for
            // every changed value. IsStartupProfile, LastProfileLogin, IsSelected and
            // IsProfileVisible are left untouched.
            this.ID = other.ID;
            this.ProfileType = other.ProfileType;
            this.HostIdentifier = other.HostIdentifier;
            this.LoginName = other.LoginName;
            this.DisplayName = other.DisplayName;
            this.ProfileGroup = other.ProfileGroup;
            this.IsFavorited = other.IsFavorited;
            this.ForceRouterConnection = other.ForceRouterConnection;
            this.UseQuickSave = other.UseQuickSave;
            this.Port = other.Port;

            // Needed because ProfileShortcut has no setter and the DisplayName setter does not
            // notify for it.
            OnPropertyChanged(nameof(ProfileShortcut));
        }

        public override string ToString()
        {
            // Reads the backing field directly; prints "Remote: True" only for the Online type.
            return $"Profile: {HostIdentifier}, {DisplayName}, {LoginName}, {ProfileGroup}, Remote: {_ProfileType == UserProfileType.Online}";
        }

        public string ToShortString()
        {
            return $"{DisplayName} ({_ProfileType.GetEnumDescription()}), user: {LoginName}";
        }

        public static clsUserProfile CreateUser(string username, string hostname, bool isRemote, string displayname = "", string groupname = "No group", bool forceRouter = false, int hostPort = 80)
        {
            // For username "admin", host "box" and isRemote false, the generated name is "box
            // (Username: admin, Remote: False)".
            if (string.IsNullOrWhiteSpace(displayname))
                displayname = $"{hostname} (Username: {username}, Remote: {isRemote})";

            return new clsUserProfile()
            {
                DisplayName = displayname,
                HostIdentifier = hostname,
                ProfileGroup = groupname,
                ProfileType = isRemote ? UserProfileType.Online : UserProfileType.Lokal,
                LoginName = username,
                ForceRouterConnection = forceRouter,
                Port = hostPort
            };
        }

        /// <summary>
        /// Checks whether the given filter string applies to any of the string values
        /// given by the profile.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns>TRUE if any criteria matches, FALSE if the filter string doesn't apply to any criteria</returns>
        private bool DoesFilterStringApply(string filter)
        {
            // A blank or null filter matches every profile, so clearing the search shows
            // everything again.
            if (string.IsNullOrWhiteSpace(filter))
                return true;

            // Checks run in a fixed order and the first hit returns true.
            if (this.HostIdentifier.ContainsInvariant(filter))
                return true;
            if (this.DisplayName.ContainsInvariant(filter))
                return true;
            if (this.LoginName.ContainsInvariant(filter))
                return true;
            if (this.ProfileGroup.ContainsInvariant(filter))
                return true;
            // The port is matched as text, so the filter "80" matches port 80 as well as 8080.
            if (this.Port.ToString().ContainsInvariant(filter))
                return true;

            return false;

        }

        /// <summary>
        /// Updates the status of the IsProfileVisible value by bein applied to a filter
        /// </summary>
        /// <param name="filter"></param>
        /// <returns>Value of the profile visibility</returns>
        public bool ApplyFilterString(string filter)
        {
            bool result = DoesFilterStringApply(filter);
            // The visibility is written on every call, including a blank filter, which sets it to
            // true.
            IsProfileVisible = result;

            return result;
        }

        /// <summary>
        /// Resets the visibility status and also the properties used for any online-profiles.
        /// </summary>
        public void ResetStatusVariables()
        {
            //Common Status Variables
            IsSelected = false;

            // Also restores visibility through ResetFilterProperty, so after a reset the profile
            // is unselected, visible and without a recorded login.
            LastProfileLogin = DateTime.MinValue;
            ResetFilterProperty();
        }

        public void ResetFilterProperty()
        {
            IsProfileVisible = true;
        }
        public clsUserProfile ShallowCopy()
        {
            // MemberwiseClone copies all fields, including ID. The copy's later property changes
            // do not affect the original.
            return (clsUserProfile)this.MemberwiseClone();
        }


        #region "Load & Save"


        /// <summary>
        /// Loads multiple profiles from a lines fetched from a text file row-by-row.
        /// Each non-empty line holds a single profile, lines that start with '#' are skipped.
        /// </summary>
        /// <param name="fileLines"></param>
        /// <returns></returns>
        public static List<clsUserProfile> LoadProfilesFromFileLines(IEnumerable<string> fileLines)
        {
            List<clsUserProfile> profiles = new List<clsUserProfile>();

            try
            {


                // Enumerating fileLines happens inside the try, so a failing source gets logged
                // and the profiles read so far are still returned.
                foreach (var line in fileLines)
                {
                    if (string.IsNullOrWhiteSpace(line))
                        continue;

                    // Only a '#' in the very first column marks a comment; a line with leading
                    // spaces before '#' is parsed as data.
                    if (line.StartsWith('#'))
                        continue;

                    // For example, "Home|Kitchen|admin|secret|1|box" gives group Home, display
                    // name Kitchen, login admin, type Online and host box; fields after the sixth
                    // are ignored.
                    string[] entries = line.Split(@"|");

                    //6 Entries are minimum for a valid profile entry (Group, DisplayName, LoginName, Password, Profile Type and Host)
                    if (entries.Length < 6)
                        continue;

                    string pGroup = entries[0];
                    string dName = entries[1];
                    string lName = entries[2];
                    //Entries[3] is the password which is ignored at this point.
                    bool isOnline = string.Equals(entries[4], "1");
                    string host = entries[5];

                    clsUserProfile profile = new clsUserProfile()
                    {
                        DisplayName = dName,
                        HostIdentifier = host,
                        ProfileGroup = pGroup,
                        ProfileType = isOnline ? UserProfileType.Online : UserProfileType.Lokal,
                        LoginName = lName
                    };

                    profiles.Add(profile);
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and ends parsing; the profiles parsed before the failure are
                // kept in the returned list.
                modLogWrapperClasses.LogError(ex);
            }

            return profiles;
        }

        /// <summary>
        /// Loads multiple profiles including passwords from a lines fetched from a text file row-by-row.
        /// Each non-empty line holds a single profile, lines that start with '#' are skipped.
        /// </summary>
        /// <param name="fileLines"></param>
        /// <returns></returns>
        public static List<(clsUserProfile, string)> LoadProfilesAndPasswordsFromFileLines(IEnumerable<string> fileLines)
        {
            List<(clsUserProfile, string)> profiles = new List<(clsUserProfile, string)>();

            try
            {
                foreach (var line in fileLines)
                {
                    if (string.IsNullOrWhiteSpace(line))
                        continue;

                    if (line.StartsWith('#'))
                        continue;

                    string[] entries = line.Split(@"|");

                    //6 Entries are minimum for a valid profile entry (Group, DisplayName, LoginName, Password, Profile Type and Host)
                    if (entries.Length < 6)
                        continue;

                    string pGroup = entries[0];
                    string dName = entries[1];
                    string lName = entries[2];
                    // Unlike LoadProfilesFromFileLines, this method keeps the fourth field and
                    // pairs it with the profile it belongs to.
                    string pw = entries[3];
                    bool isOnline = string.Equals(entries[4], "1");
                    string host = entries[5];

                    clsUserProfile profile = new clsUserProfile()
                    {
                        DisplayName = dName,
                        HostIdentifier = host,
                        ProfileGroup = pGroup,
                        ProfileType = isOnline ? UserProfileType.Online : UserProfileType.Lokal,
                        LoginName = lName
                    };

                    // The tuple keeps each password next to its profile in the same order as the
                    // source lines.
                    profiles.Add((profile, pw));
                }
            }
            catch (Exception ex)
            {
                modLogWrapperClasses.LogError(ex);
            }

            return profiles;
        }
        #endregion

    }

    /// <summary>
    /// Plain static helpers without the this modifier, called as
    /// clsUserProfileExtensions.Clone(list) and not as extension methods.
    /// </summary>
    public static class clsUserProfileExtensions
    {

        /// <summary>
        /// Returns a new list of ShallowCopy results in input order. Editing a copy's properties
        /// leaves the original profiles unchanged.
        /// </summary>
        public static List<clsUserProfile> Clone(IEnumerable<clsUserProfile> profiles)
        {
            List<clsUserProfile> res = new List<clsUserProfile>();

            foreach (var profile in profiles)
            {
                clsUserProfile newCopy = profile.ShallowCopy();
                res.Add(newCopy);
            }

            return res;
        }

        /// <summary>
        /// Resets the visibility status and also the properties used for any online-profiles.
        /// </summary>
        public static void ResetStatusVariables(IEnumerable<clsUserProfile> profiles)
        {
            // Resets each profile in place through its own ResetStatusVariables, which raises
            // change notifications one profile at a time.
            foreach (var profile in profiles)
            {
                profile.ResetStatusVariables();
            }
        }

    }
}
