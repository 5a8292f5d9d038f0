// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HandyControl.Controls;

/// <summary>
/// An avatar made from an id: the id's first letter on a colour derived from the id, so the same id
/// always looks the same.
/// </summary>
public class Gravatar : ContentControl
{
    public static readonly DependencyProperty IdProperty = DependencyProperty.Register(
        nameof(Id), typeof(string), typeof(Gravatar), new PropertyMetadata(null, IdChanged));

    public Gravatar()
    {
        Width = 40;
        Height = 40;
    }

    public string? Id
    {
        get => (string?)GetValue(IdProperty);
        set => SetValue(IdProperty, value);
    }

    private static void IdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var gravatar = (Gravatar)d;
        string id = e.NewValue as string ?? string.Empty;

        // A stable hash (string.GetHashCode varies between runs) picks the colour.
        uint hash = 2166136261;
        foreach (char c in id)
            hash = (hash ^ c) * 16777619;

        gravatar.Content = new Border
        {
            Background = new SolidColorBrush(Color.FromRgb((byte)(hash >> 16), (byte)(hash >> 8), (byte)hash)),
            CornerRadius = new CornerRadius(4),
            Child = new TextBlock
            {
                Text = id.Length > 0 ? char.ToUpperInvariant(id[0]).ToString() : string.Empty,
                Foreground = Brushes.White,
                FontWeight = FontWeights.Bold,
                FontSize = 18,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            },
        };
    }
}
