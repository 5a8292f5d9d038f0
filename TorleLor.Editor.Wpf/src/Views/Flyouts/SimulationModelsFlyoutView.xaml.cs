/*
 * Code-behind for the simulation-models flyout that keeps its template list in step with the view
 * model. On each DataContext change it moves its PropertyChanged subscription from the old view
 * model to the new one. When SelectedMacroTemplate becomes null, it clears the Functions_ListView
 * selection. Releasing the left mouse button on the list grid runs AddPreview through the view
 * model's template command, if the command accepts it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CommunityToolkit.Mvvm.Input;

using TorleLor.Editor.Enums;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Views.Flyouts
{
    public partial class SimulationModelsFlyoutView : UserControl
    {
        public SimulationModelsFlyoutView()
        {
            InitializeComponent();
            DataContextChanged += FunctionsFlyoutView_DataContextChanged;
        }

        #region Properties

        /// <summary>
        /// This is a hard cast. Reading it while DataContext holds another non-null type throws
        /// InvalidCastException. A null DataContext yields null, which the handlers check for.
        /// </summary>
        public SimulationModelsFlyoutViewModel ViewModel => (SimulationModelsFlyoutViewModel) DataContext;

        #endregion Properties

        #region Eventhandlers

        private void FunctionsFlyoutView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing the old view model first keeps a replaced view model from still
            // clearing this list.
            if (e.OldValue is SimulationModelsFlyoutViewModel oldVm)
            {
                oldVm.PropertyChanged -= ViewModel_PropertyChanged;
            }
            if (e.NewValue is SimulationModelsFlyoutViewModel newVm)
            {
                newVm.PropertyChanged += ViewModel_PropertyChanged;
            }
        }
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is not SimulationModelsFlyoutViewModel viewModel) return;
            var propertyName = e.PropertyName;
            if (string.IsNullOrWhiteSpace(propertyName)) return;

            if ((propertyName.Equals(nameof(viewModel.SelectedMacroTemplate))))
            {
                var selectedFunction = viewModel.SelectedMacroTemplate;
                // Only a null selection is applied to the list here. A non-null selection causes
                // no change.
                if (selectedFunction == null) Functions_ListView.UnselectAll();
            }
        }

        private void FunctionsListViewGridMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
            // Only respond to left button up
            if (e.ChangedButton != MouseButton.Left) return;

            // Only respond if we have our view model
            if (ViewModel is null) return;

            // Any left-button release on the grid triggers the preview, whatever row it lands on.
            ExecuteTemplateAction(EditorFunctionAction.AddPreview);
        }

        private void ExecuteTemplateAction(EditorFunctionAction action)
        {
            if (ViewModel is null) return;
            var command = ViewModel.ExecuteTemplateActionCommand;
            if (command.CanExecute(action)) command.Execute(action);
        }
        #endregion Eventhandlers
    }
}
