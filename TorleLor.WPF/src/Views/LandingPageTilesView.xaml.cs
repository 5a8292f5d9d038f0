/*
 * Code-behind for the landing page tiles. It only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for LandingPageTilesView.xaml
    /// </summary>
    public partial class LandingPageTilesView : UserControl
    {
        #region Constructor

        public LandingPageTilesView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
