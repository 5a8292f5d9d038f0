using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Client.Library.Models;

/// <summary>
///     Generic container for an application setting item.
/// </summary>
public partial class AppSetting<T> : AppSetting
{
    /// <summary>
    ///     The value of the setting.
    /// </summary>
    [ObservableProperty] 
    private T? _Value;
}
