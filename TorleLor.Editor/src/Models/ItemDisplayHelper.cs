/*
 * Abstract observable base giving display models a change-notifying DisplayName, initially empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Editor.Models;

public abstract partial class ItemDisplayHelper : ObservableObject
{
    [ObservableProperty]
    string _DisplayName = string.Empty;

    protected ItemDisplayHelper() { }
}
