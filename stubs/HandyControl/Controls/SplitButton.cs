// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace HandyControl.Controls;

/// <summary>A button with a drop-down: its ContextMenu opens below it while IsDropDownOpen is true.</summary>
public class SplitButton : Button
{
    public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
        nameof(IsDropDownOpen), typeof(bool), typeof(SplitButton),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsDropDownOpenChanged));

    public bool IsDropDownOpen
    {
        get => (bool)GetValue(IsDropDownOpenProperty);
        set => SetValue(IsDropDownOpenProperty, value);
    }

    private static void IsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var button = (SplitButton)d;
        ContextMenu? menu = button.ContextMenu;
        if (menu is null)
            return;

        if ((bool)e.NewValue)
        {
            menu.PlacementTarget = button;
            menu.Placement = PlacementMode.Bottom;
            menu.Closed -= button.Menu_Closed;
            menu.Closed += button.Menu_Closed;
        }
        menu.IsOpen = (bool)e.NewValue;
    }

    private void Menu_Closed(object sender, RoutedEventArgs e) => SetCurrentValue(IsDropDownOpenProperty, false);
}
