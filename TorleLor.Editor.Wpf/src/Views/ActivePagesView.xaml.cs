/*
 * User control showing the active pages as Dragablz tabs bound to ActivePages of its data context,
 * which ViewModel exposes for IActivePagesView.
 */
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.ViewModels;
using System.Windows.Controls;

namespace TorleLor.Editor.Views
{
    /// <summary>
    /// Interaction logic for ActivePagesView.xaml
    /// </summary>
    public partial class ActivePagesView : UserControl, IActivePagesView
    {
        public ActivePagesView()
        {
            InitializeComponent();
        }

        #region Properties
        #region ViewModel
        public IActivePagesViewModel ViewModel
        {
            // Cast of DataContext: null when unset, InvalidCastException for any other type.
            get => (IActivePagesViewModel)DataContext;
        }
        #endregion
        #endregion
    }
}
