/*
 * Observable base for menu entries, holding a role, an optional command with its parameter, and a
 * view-model flag. IsTopLevel is derived from the role.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Enums;

namespace SiMon_Common.Models;

public partial class MenuItemElement : ObservableObject
{
    /// <summary>
    /// Changing Role also raises PropertyChanged for IsTopLevel, since that property is computed
    /// from it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsTopLevel))]
    private MenuItemFunction _Role = MenuItemFunction.TopLevelItem;

    [ObservableProperty]
    private IRelayCommand? _Command;

    [ObservableProperty]
    private object? _CommandParameter;

    [ObservableProperty]
    private bool _IsViewModelMenuItem;

    /// <summary>
    /// True only for TopLevelItem and TopLevelHeader; every other role falls to the default branch
    /// and yields false.
    /// </summary>
    public bool IsTopLevel =>
        Role switch
        {
            MenuItemFunction.TopLevelItem => true,
            MenuItemFunction.TopLevelHeader => true,
            _ => false,
        };
}
