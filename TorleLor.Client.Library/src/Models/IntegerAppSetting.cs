namespace TorleLor.Client.Library.Models;

/// <summary>
///     Container for a whole numeric application setting item.
/// </summary>
public class IntegerAppSetting : AppSetting<int>;
