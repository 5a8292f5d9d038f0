/*
 * SQLite-net row of a key/value table with a string value. With no Table attribute the table is
 * named after the class.
 */
using SQLite;

namespace SiMon_Classes;

/// <summary>
/// Key/value pair of strings; also used to list meta properties.
/// </summary>
public class clsStringStringKeyVal
{
    /// <summary>
    /// SQLite-net fills this on insert; new rows leave it at 0.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int ID { get; set; }

    public string Key { get; set; }

    public string Value { get; set; }
}
