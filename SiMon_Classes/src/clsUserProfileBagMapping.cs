/*
 * One SQLite-net row links a bag ID to a profile ID under its own auto-incremented key, giving one
 * row per bag and profile pair.
 */
using System.Diagnostics;
using SQLite;

namespace SiMon_Classes;

public class clsUserProfileBagMapping
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _ID;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _BagID;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _ProfileID;

    [PrimaryKey]
    [AutoIncrement]
    public int ID
    {
        get => _ID;
        set => _ID = value;
    }

    public int BagID
    {
        get => _BagID;
        set => _BagID = value;
    }

    public int ProfileID
    {
        get => _ProfileID;
        set => _ProfileID = value;
    }
}
