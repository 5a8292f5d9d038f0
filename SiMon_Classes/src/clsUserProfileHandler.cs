/*
 * Keeps the current observable collection of user profiles and creates new profile objects. The
 * UserProfiles setter moves the collection-change subscription from the old collection to the new
 * one, and CreateUser fills a profile from the given login data without adding it to that
 * collection.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.VisualBasic.CompilerServices;

namespace SiMon_Classes;

public class clsUserProfileHandler : ObservableObject
{
    private ObservableCollection<clsUserProfile> _UserProfiles;

    public clsUserProfileHandler()
    {
    }

    public ObservableCollection<clsUserProfile> UserProfiles
    {
        get { return _UserProfiles; }
        set
        {
            // The old collection must be detached before SetProperty replaces the field, since
            // afterwards it can no longer be reached; assigning the same instance detaches and
            // reattaches, so the handler is never attached twice.
            if (_UserProfiles != null) _UserProfiles.CollectionChanged -= UserProfileCollectionChanged;
            SetProperty(ref _UserProfiles, value, nameof(UserProfiles));
            if (_UserProfiles != null) _UserProfiles.CollectionChanged += UserProfileCollectionChanged;
        }
    }

    private void UserProfileCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        try
        {
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            Exception ex2 = ex;
            modLogWrapperClasses.LogError(ex2);
            ProjectData.ClearProjectError();
        }
    }

    public clsUserProfile CreateUser(string username, string hostname, bool isRemote, string displayname = "", string groupname = "No group")
    {
        // A blank name becomes a German label with the current local time, formatted by the
        // current culture.
        if (string.IsNullOrWhiteSpace(displayname))
            displayname = $"Neues Profil: {DateTime.Now}";

        return new clsUserProfile
        {
            DisplayName = displayname,
            HostIdentifier = hostname,
            ProfileGroup = groupname,
            ProfileType = (isRemote ? UserProfileType.Online : UserProfileType.Lokal),
            LoginName = username
        };
    }
}
