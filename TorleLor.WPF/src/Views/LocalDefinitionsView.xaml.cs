/*
 * Code-behind for the local definitions screen. It only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for LocalDefinitionsView.xaml
    /// </summary>
    public partial class LocalDefinitionsView : UserControl
    {
        #region Constructor

        public LocalDefinitionsView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
