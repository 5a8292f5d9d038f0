/*
 * Code-behind for the data sources screen. It only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for DataSourcesView.xaml
    /// </summary>
    public partial class DataSourcesView : UserControl
    {
        #region Constructor

        public DataSourcesView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
