// Stand-in for the HandyControl library (not served here): only the types and members this project uses.
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls;

/// <summary>
/// A WPF password box whose password can be bound: UnsafePassword follows what is typed, and setting
/// it fills the box.
/// </summary>
public class PasswordBox : ContentControl
{
    public static readonly DependencyProperty UnsafePasswordProperty = DependencyProperty.Register(
        nameof(UnsafePassword), typeof(string), typeof(PasswordBox),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, UnsafePasswordChanged));

    private readonly System.Windows.Controls.PasswordBox _Box = new();

    public PasswordBox()
    {
        Content = _Box;
        _Box.PasswordChanged += (_, _) =>
        {
            if (UnsafePassword != _Box.Password)
                SetCurrentValue(UnsafePasswordProperty, _Box.Password);
        };
    }

    public string UnsafePassword
    {
        get => (string)GetValue(UnsafePasswordProperty);
        set => SetValue(UnsafePasswordProperty, value);
    }

    public string Password => _Box.Password;

    private static void UnsafePasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var box = (PasswordBox)d;
        string password = e.NewValue as string ?? string.Empty;
        if (box._Box.Password != password)
            box._Box.Password = password;
    }
}
