// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls;

/// <summary>A vertical navigation list whose entries are <see cref="SideMenuItem"/>s.</summary>
public class SideMenu : ItemsControl
{
    protected override bool IsItemItsOwnContainerOverride(object item) => item is SideMenuItem;

    protected override DependencyObject GetContainerForItemOverride() => new SideMenuItem();
}

/// <summary>A side-menu entry: a menu item (header, command, sub-items) that can be marked selected.</summary>
public class SideMenuItem : MenuItem
{
    public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
        nameof(IsSelected), typeof(bool), typeof(SideMenuItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    protected override bool IsItemItsOwnContainerOverride(object item) => item is SideMenuItem;

    protected override DependencyObject GetContainerForItemOverride() => new SideMenuItem();
}
