/*
 * Serves as tooltip content for inputs. Its XAML is empty, so construction only loads the markup.
 */
namespace TorleLor.Editor.Controls.IO;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for InputElementTooltipContent.xaml
/// </summary>
public partial class InputElementTooltipContent : UserControl
{
    public InputElementTooltipContent()
    {
        InitializeComponent();
    }
}
