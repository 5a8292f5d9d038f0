/*
 * Mirrors the data grid's row selection into the view model's SelectedItems collection, so the
 * view model always holds the finished runs the user has picked. Each change event adds the newly
 * selected rows and removes the deselected ones, skipping rows that are not
 * FinishedSimulationResult.
 */
using System.Windows.Controls;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Shared.Results;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for SimulationResultsView.xaml
    /// </summary>
    public partial class SimulationResultsView : UserControl
    {
        public SimulationResultsView()
        {
            InitializeComponent();
        }

        private void ResultsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is mirrored unless the DataContext is a SimulationResultsViewModel and both
            // item lists are present.
            if(this.DataContext is SimulationResultsViewModel vm && e.AddedItems != null && e.RemovedItems != null)
            {
                // Additions are applied before removals.
                foreach(object? item in e.AddedItems)
                {
                    if (item is not FinishedSimulationResult result) continue;
                    
                    vm.SelectedItems.Add(result);
                }

                foreach(object? item in e.RemovedItems)
                {
                    if (item is not FinishedSimulationResult result) continue;

                    vm.SelectedItems.Remove(result);
                }
            }
        }
    }
}
