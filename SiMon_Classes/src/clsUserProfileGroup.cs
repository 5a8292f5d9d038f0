/*
 * A profile group that is itself an observable collection of profiles and also carries a separate
 * Profiles list; items added to the collection and entries of Profiles are independent of each
 * other. ID, GroupName and GroupVisible map to SQLite-net columns, and only GroupVisible raises a
 * property change event, through the inherited OnPropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using SQLite;

namespace SiMon_Classes;

public class clsUserProfileGroup : ObservableCollection<clsUserProfile>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _ID;

    private string _GroupName;

    private bool _GroupVisible;

    private List<clsUserProfile> _Profiles;

    public clsUserProfileGroup()
    {
        _GroupVisible = true;
        _Profiles = new List<clsUserProfile>();
    }

    [PrimaryKey]
    [AutoIncrement]
    public int ID
    {
        get => _ID;
        set => _ID = value;
    }

    public string GroupName
    {
        get { return _GroupName; }
        set
        {
            _GroupName = value;
        }
    }

    public bool GroupVisible
    {
        get { return _GroupVisible; }
        set
        {
            _GroupVisible = value;
            OnPropertyChanged(new PropertyChangedEventArgs("GroupVisible"));
        }
    }

    [Ignore]
    public List<clsUserProfile> Profiles
    {
        get { return _Profiles; }
        set
        {
            _Profiles = value;
        }
    }
}
