/*
 * Code-behind for a tooltip user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace TorleLor.Editor.Controls.IO;

/// <summary>
/// Interaction logic for OutputElementTooltipContent.xaml
/// </summary>
public partial class OutputElementTooltipContent
{
    public OutputElementTooltipContent()
    {
        InitializeComponent();
    }
}
