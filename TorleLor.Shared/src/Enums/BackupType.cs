using System.ComponentModel;
using System.Text.Json.Serialization;
using SiMon_Common.Attributes;

namespace TorleLor.Shared.Enums;

#region Usings

#endregion

/// <summary>
/// Serialized as the member name, not the number, so renaming a member breaks stored or sent JSON.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum BackupType
{
    /// <summary>
    ///     No change, simple backup
    /// </summary>
    [EnumDisplayName("Native backup")]
    [Description("Creates a backup 'as-is', not modifying any data")]
    Native = 0,

    /// <summary>
    ///     Reduced backup, freeing up unused object, where possible
    /// </summary>
    [EnumDisplayName("Cleaned backup")]
    [Description("Creates a backup rebuilding the existing database and cleaning unneeded data, potentially reducing the size")]
    Reduced = 1
}
