// Stand-in for the MahApps.Metro library (not served here): only the types and members this project uses.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

/// <summary>A panel with a header that is shown while IsOpen is true and collapsed otherwise.</summary>
public class Flyout : HeaderedContentControl
{
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
        nameof(IsOpen), typeof(bool), typeof(Flyout),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsOpenChanged));

    public Flyout()
    {
        Visibility = Visibility.Collapsed;
    }

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    private static void IsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        ((Flyout)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
}
