/*
 * Code-behind for the variables flyout that clears the DataKonfig_ListView selection whenever the
 * view model's SelectedDatakonfig becomes null. The PropertyChanged subscription follows
 * DataContext. It is removed from the old view model and added to the new one on each change, so
 * only the current view model affects the list.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Views.Flyouts
{
    public partial class VariablesFlyoutView : UserControl
    {
        public VariablesFlyoutView()
        {
            InitializeComponent();
            DataContextChanged += VariablesFlyoutView_DataContextChanged;
        }

        #region Properties

        /// <summary>
        /// This is a hard cast. Another non-null DataContext type throws InvalidCastException, and
        /// a null one returns null.
        /// </summary>
        public VariablesFlyoutViewModel ViewModel => (VariablesFlyoutViewModel) DataContext;

        #endregion Properties

        #region Eventhandlers

        private void VariablesFlyoutView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is VariablesFlyoutViewModel oldVm)
            {
                oldVm.PropertyChanged -= ViewModel_PropertyChanged;
            }
            if (e.NewValue is VariablesFlyoutViewModel newVm)
            {
                newVm.PropertyChanged += ViewModel_PropertyChanged;
            }
        }
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is not VariablesFlyoutViewModel viewModel) return;
            var propertyName = e.PropertyName;
            // A null or blank property name is dropped, so a change notification for all
            // properties does not clear the selection.
            if (string.IsNullOrWhiteSpace(propertyName)) return;

            if ((propertyName.Equals(nameof(viewModel.SelectedDatakonfig))))
            {
                var selectedFunction = viewModel.SelectedDatakonfig;
                // Only a null selection is applied to the list. A non-null value leaves the list
                // as it is.
                if (selectedFunction == null) DataKonfig_ListView.UnselectAll();
            }
        }

        #endregion Eventhandlers
    }
}
