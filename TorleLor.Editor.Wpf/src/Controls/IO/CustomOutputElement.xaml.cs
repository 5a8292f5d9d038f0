/*
 * Marks an output connection point that holds a data configuration and reports changes to it
 * through SetProperty. When it loads, it sizes its connector line exactly as the input marker
 * does. It then turns the grids inside the inner grid by Degree.
 */
namespace TorleLor.Editor.Controls.IO;

using System.Windows;
using SiMon_Classes;
using SiMon_Common.Extensions;

/// <summary>
/// Interaction logic for CustomOutputElement.xaml
/// </summary>
[System.Diagnostics.DebuggerDisplay("Macro IO Output")]
public partial class CustomOutputElement : IOElement
{
    private clsDataKonfig _OutputDK;

    public CustomOutputElement()
    {
        InitializeComponent();
        IOElementType = IOElementType.Output;
    }

    public override Point GetIOConnectorPoint()
    {
        return new Point(32, 32);
    }

    public clsDataKonfig OutputDK
    {
        get => _OutputDK;
        set => SetProperty(ref _OutputDK, value, nameof(OutputDK));
    }

    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        // Width follows 32 * LengthMultiplier. Any result outside 0..32 becomes 0 and hides the
        // line.
        var newWidth = 32 * LengthMultiplier;

        if (newWidth < 0 || newWidth > 32)
            newWidth = 0;

        if (newWidth.IsZero())
            IsConnectorLineVisible = false;

        Line.Width = newWidth;
        Line.Margin = new Thickness(0, 0, 32 - newWidth, 0);

        // Rotation
        var r = Degree;
        // Only one full turn is removed, so 450 becomes 90 but 720 becomes 360.
        if (r >= 360)
            r -= 360;

        // This turns only the inner grid. The connector line is not rotated.
        RotateTransform.Angle = r;
    }
}
