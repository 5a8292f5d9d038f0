/*
 * Code-behind for the editor screen. It can be built empty, with the data context set later, or
 * with an EditorViewModel that becomes the data context.
 */
using System.Windows;
using System.Windows.Controls;
using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Views
{
    public partial class EditorView : UserControl
    {
        public EditorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts DataContext directly, so another type throws InvalidCastException.
        /// </summary>
        public EditorViewModel ViewModel => (EditorViewModel)DataContext;

        public EditorView(EditorViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        /// <summary>
        /// DataContext must already be an EditorViewModel at load, because a null ViewModel would
        /// throw here.
        /// </summary>
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            _ = ViewModel.InitialiseEditorLandingPageCommand;
        }
    }
}
