/*
 * Marks an input connection point that anchors connections at (32,32). When it loads, it shortens
 * its connector line by LengthMultiplier. The line, the head and the two unnamed grids in its XAML
 * all send mouse events to the shared IOElement handlers, but middle-button presses are filtered
 * out first.
 */
namespace TorleLor.Editor.Controls.IO;

using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using static SiMon_Common.Extensions.DoubleExtensions;

/// <summary>
/// Interaction logic for CustomInputElement.xaml
/// </summary>
[System.Diagnostics.DebuggerDisplay("Macro IO Input")]
public partial class CustomInputElement : IOElement
{
    public CustomInputElement()
    {
        InitializeComponent();
        IOElementType = SiMon_Classes.IOElementType.Input;
    }

    public override Point GetIOConnectorPoint()
    {
        return new Point(32, 32);
    }

    private void InputElementMouseDownHandler(object sender, MouseButtonEventArgs e)
    {
        // Middle-button presses stop here, so they never reach the base press handling.
        if (e.ChangedButton != MouseButton.Middle)
        {
            IOElementMouseDownHandler(sender, e);
        }
    }

    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        // A LengthMultiplier of 0.5 gives width 16, while 1.5 or a negative value falls outside
        // 0..32, collapses to 0 and hides the line.
        var newWidth = 32 * LengthMultiplier;

        if (newWidth < 0 || newWidth > 32)
            newWidth = 0;

        if (newWidth.IsZero())
            IsConnectorLineVisible = false;

        Line.Width = newWidth;
        // The right margin reserves the unused part of the 32-unit span, for example 16 when the
        // width is 16.
        Line.Margin = new Thickness(0, 0, 32 - newWidth, 0);
    }
}
