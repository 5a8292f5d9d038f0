namespace TorleLor.Client.Library.Models;

/// <summary>
///     Container for a boolean application setting item.
/// </summary>
public class BoolAppSetting : AppSetting<bool>;
