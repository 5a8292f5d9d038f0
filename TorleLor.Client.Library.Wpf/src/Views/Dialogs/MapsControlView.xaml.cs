/*
 * Code-behind that just initializes its markup and adds no logic of its own.
 */
using System.Windows.Controls;

namespace TorleLor.Client.Library.Views.Dialogs;

/// <summary>
///     Interaction logic for MapsControlView.xaml
/// </summary>
public partial class MapsControlView : UserControl
{
    public MapsControlView()
    {
        InitializeComponent();
    }
}
