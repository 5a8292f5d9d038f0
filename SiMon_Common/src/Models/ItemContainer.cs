/*
 * Wraps an arbitrary item with an observable display name, description, selection flag and order
 * id, so lists can bind to it. Selection is toggled through the generated SelectCommand and
 * UnselectCommand.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Diagnostics.CodeAnalysis;

namespace SiMon_Common.Models;

public partial class ItemContainer<TItem> : ObservableObject
{
    /// <summary>
    /// The wrapped item is fixed at construction; only the surrounding metadata changes.
    /// </summary>
    public TItem Item { get; }

    /// <summary>
    /// [NotNull] tells nullable analysis that the generated property never returns null.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private string _DisplayName = string.Empty;

    [ObservableProperty]
    [NotNull]
    private string _Description = string.Empty;

    [ObservableProperty]
    private bool _IsSelected = false;

    [ObservableProperty]
    private int _OrderId;

    public ItemContainer(TItem item, string displayName = "", string description = "")
    {
        Item = item;

        DisplayName = displayName;
        Description = description;
    }

    /// <summary>
    /// Generates SelectCommand; the IsSelected setter raises PropertyChanged only when the value
    /// actually changes.
    /// </summary>
    [RelayCommand]
    private void Select()
    {
        IsSelected = true;
    }

    [RelayCommand]
    private void Unselect()
    {
        IsSelected = false;
    }
}
