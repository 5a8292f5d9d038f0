/*
 * Code-behind that just initializes its markup; the markup and data context supply all behaviour.
 */
using System.Windows.Controls;

namespace TorleLor.Client.Library.Views.Dialogs;

/// <summary>
///     Interaction logic for WpfDiagramControlView.xaml
/// </summary>
public partial class WpfDiagramControlView : UserControl
{
    public WpfDiagramControlView()
    {
        InitializeComponent();
    }
}
