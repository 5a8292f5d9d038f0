/*
 * SQLite-net row of a key/value table with a bool value. With no Table attribute the table is
 * named after the class.
 */
using SQLite;

namespace SiMon_Classes;

/// <summary>
/// wird nur von der SQLite - DB verwendet
/// </summary>
public class clsStringBoolKeyVal
{
    /// <summary>
    /// SQLite-net fills this on insert; new rows leave it at 0.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int ID { get; set; }

    public string Key { get; set; }

    public bool Value { get; set; }
}
