/*
 * Code-behind that only loads its markup; behaviour comes from the markup and data context.
 */
using System.Windows.Controls;

namespace TorleLor.Client.Library.Views.Dialogs;

/// <summary>
///     Interaction logic for ReadOnlyEditorControlView.xaml
/// </summary>
public partial class ReadOnlyEditorControlView : UserControl
{
    public ReadOnlyEditorControlView()
    {
        InitializeComponent();
    }
}
