/*
 * Code-behind that only loads its markup; the markup and its data context supply all behaviour.
 */
using System.Windows.Controls;

namespace TorleLor.Client.Library.Views.Dialogs;

/// <summary>
///     Interaction logic for DataSourceTypeSelectionView.xaml
/// </summary>
public partial class DataSourceTypeSelectionView : UserControl
{
    public DataSourceTypeSelectionView()
    {
        InitializeComponent();
    }
}
