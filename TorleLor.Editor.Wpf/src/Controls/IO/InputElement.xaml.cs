/*
 * Marks a small input connection point with one hit grid that anchors connections at (16,8). It
 * passes every mouse button except the middle one to the shared IOElement press handler.
 */
namespace TorleLor.Editor.Controls.IO;

using System.Windows;
using System.Windows.Input;

/// <summary>
/// Interaction logic for InputElement.xaml
/// </summary>
[System.Diagnostics.DebuggerDisplay("Macro IO Input")]
public partial class InputElement : IOElement
{
    public InputElement()
    {
        InitializeComponent();
    }

    public override Point GetIOConnectorPoint()
    {
        return new Point(16, 8);
    }

    private void InputElementMouseDownHandler(object sender, MouseButtonEventArgs e)
    {
        // Middle presses end here, so the base handler never sees them.
        if (e.ChangedButton != MouseButton.Middle)
        {
            IOElementMouseDownHandler(sender, e);
        }
    }
}
