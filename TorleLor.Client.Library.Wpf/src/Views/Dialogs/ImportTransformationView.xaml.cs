/*
 * Code-behind that only loads its markup; the markup and its data context supply all behaviour.
 */
using System.Windows.Controls;

namespace TorleLor.Client.Library.Views.Dialogs;

/// <summary>
///     Interaction logic for ImportDataTransformationView.xaml
/// </summary>
public partial class ImportDataTransformationView : UserControl
{
    public ImportDataTransformationView()
    {
        InitializeComponent();
    }
}
