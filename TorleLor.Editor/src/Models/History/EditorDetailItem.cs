/*
 * Base for detail rows, with a change-notifying DisplayValue starting as an empty string.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Editor.Models.History;

public abstract partial class EditorDetailItem : ObservableObject
{
    [ObservableProperty]
    private string _DisplayValue = string.Empty;
}
