/*
 * Code-behind that just initializes its markup; behaviour comes from the markup and data context.
 */
using System.Windows.Controls;

namespace TorleLor.Client.Library.Views.Dialogs;

/// <summary>
///     Interaction logic for ExcelImportControlView.xaml
/// </summary>
public partial class ExcelImportControlView : UserControl
{
    public ExcelImportControlView()
    {
        InitializeComponent();
    }
}
