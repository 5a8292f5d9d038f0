/*
 * Code-behind for the create-simulation screen. Whenever the data context becomes a
 * CreateSimulationViewModel, it hands that view model to an InputDataSimulator. Its two mouse
 * handlers for the name and description boxes return without doing any work.
 */
using TorleLor.Client.Library.ViewModels;
using TorleLor.WPF.Demo;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for CreateSimulationView.xaml
    /// </summary>
    public partial class CreateSimulationView : UserControl
    {
        /// <summary>
        /// Created once in the constructor and reused for every matching data context the view
        /// receives.
        /// </summary>
        private readonly InputDataSimulator<CreateSimulationViewModel> _InputSimulator;

        #region Constructor

        public CreateSimulationView()
        {
            InitializeComponent();

            _InputSimulator = new InputDataSimulator<CreateSimulationViewModel>();

            DataContextChanged += CreateSimulationView_DataContextChanged;
        }

        #endregion Constructor

        private void CreateSimulationView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other data context, including null, is ignored and nothing is registered.
            if (DataContext is not CreateSimulationViewModel vm)
                return;

            // Runs each time the context changes to a new CreateSimulationViewModel, so each new
            // view model is registered as it arrives.
            _InputSimulator.Register(vm);
        }

        #region Editor Hyperlink Handlers

        private async void NameTextBoxLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            await Task.CompletedTask;
        }
        private async void DescriptionTextBoxLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            await Task.CompletedTask;   
        }

        #endregion Editor Hyperlink Handlers
    }
}
