namespace TorleLor.Client.Library.Models;

/// <summary>
///     Container for a string application setting item.
/// </summary>
public class StringAppSetting : AppSetting<string>;
