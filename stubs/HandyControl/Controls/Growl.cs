// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HandyControl.Controls;

/// <summary>
/// Short notifications grouped by a token. A panel marked with the attached Token shows the messages of
/// that token; without one they appear in a small window at the top right of the screen. Clear removes
/// the messages of a token; clicking a message removes it.
/// </summary>
public static class Growl
{
    public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached(
        "Token", typeof(string), typeof(Growl), new PropertyMetadata(null, TokenChanged));

    private static readonly Dictionary<string, Panel> _Panels = [];
    private static readonly Dictionary<string, System.Windows.Window> _Windows = [];

    public static string? GetToken(DependencyObject element) => (string?)element.GetValue(TokenProperty);

    public static void SetToken(DependencyObject element, string? value) => element.SetValue(TokenProperty, value);

    private static void TokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not Panel panel)
            return;
        if (e.OldValue is string oldToken && _Panels.TryGetValue(oldToken, out Panel? old) && ReferenceEquals(old, panel))
            _Panels.Remove(oldToken);
        if (e.NewValue is string newToken)
            _Panels[newToken] = panel;
    }

    public static void Error(string message, string token) =>
        Show(message, token, Color.FromRgb(0xDB, 0x33, 0x40));

    public static void Clear(string token)
    {
        if (_Panels.TryGetValue(token, out Panel? panel))
            panel.Children.Clear();
        if (_Windows.Remove(token, out System.Windows.Window? window))
            window.Close();
    }

    private static void Show(string message, string token, Color color)
    {
        // Unlike HandyControl, whose messages carry an icon and a close button, a message in this
        // stub is only a coloured box of text.
        var item = new Border
        {
            Background = new SolidColorBrush(color),
            CornerRadius = new CornerRadius(4),
            Padding = new Thickness(12, 8, 12, 8),
            Margin = new Thickness(4),
            Child = new TextBlock { Text = message, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap, MaxWidth = 320 },
        };
        Panel host = _Panels.TryGetValue(token, out Panel? panel) ? panel : GetWindowPanel(token);
        item.MouseLeftButtonUp += (_, _) =>
        {
            host.Children.Remove(item);
            if (host.Children.Count == 0 && _Windows.TryGetValue(token, out System.Windows.Window? window) && ReferenceEquals(window.Content, host))
                Clear(token);
        };
        host.Children.Add(item);
    }

    private static Panel GetWindowPanel(string token)
    {
        if (_Windows.TryGetValue(token, out System.Windows.Window? existing))
            return (Panel)existing.Content;

        var panel = new StackPanel();
        var window = new System.Windows.Window
        {
            Content = panel,
            WindowStyle = WindowStyle.None,
            AllowsTransparency = true,
            Background = Brushes.Transparent,
            ShowInTaskbar = false,
            ShowActivated = false,
            Topmost = true,
            SizeToContent = SizeToContent.WidthAndHeight,
        };
        window.SizeChanged += (_, _) =>
        {
            window.Left = SystemParameters.WorkArea.Right - window.ActualWidth - 8;
            window.Top = SystemParameters.WorkArea.Top + 8;
        };
        window.Closed += (_, _) =>
        {
            if (_Windows.TryGetValue(token, out System.Windows.Window? open) && ReferenceEquals(open, window))
                _Windows.Remove(token);
        };
        _Windows[token] = window;
        window.Show();
        return panel;
    }
}
