/*
 * Menu element that adds observable display text and an icon, defaulting to empty text and no
 * icon.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Enums;
using System.Diagnostics.CodeAnalysis;

namespace SiMon_Common.Models;

public partial class MenuItemData : MenuItemElement
{
    [ObservableProperty]
    [NotNull]
    private string _DisplayValue = string.Empty;

    [ObservableProperty]
    private MenuIconKind _Icon = MenuIconKind.None;
}
