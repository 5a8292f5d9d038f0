/*
 * Handles drag-and-drop from the results tree onto charts and drop targets, keeps chart markers in
 * step, resizes chart panels, and starts CSV and Excel exports. A drag begins in
 * TreeView_MouseMove, which shows a floating label with the dragged item's name and blocks inside
 * DoDragDrop until the drop ends. While the drag runs, the DragOver handlers move that label under
 * the pointer. The drop handlers then either fill an existing WpfDiagramControl or ask the view
 * model to create a new diagram. The view model reached through DataContext is shared by all these
 * handlers and holds the label text and highlight flag.
 */
using TorleLor.Client.Library.Controls;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Utility;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Shared.Results;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using OneOf.Types;
using OneOf;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SimulationResultView.xaml
/// </summary>
public partial class SimulationResultView : UserControl
{
    public SimulationResultView()
    {
        InitializeComponent();

        // Re-subscribes to PropertyChanged whenever the DataContext is swapped, so only the
        // current view model stays wired to this view.
        DataContextChanged += SimulationResultView_DataContextChanged;
    }

    private void SimulationResultView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.OldValue is SimulationResultViewModel oldValue)
        {
            oldValue.PropertyChanged -= ViewModel_PropertyChanged;
        }

        if (e.NewValue is SimulationResultViewModel newValue)
        {
            newValue.PropertyChanged += ViewModel_PropertyChanged;
        }
    }

    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        
    }

    /// <summary>
    /// The direct cast throws if DataContext is not a SimulationResultViewModel, unlike the pattern
    /// checks the handlers use.
    /// </summary>
    public SimulationResultViewModel ViewModel
    {
        get { return (SimulationResultViewModel)DataContext; }
    }

    /// <summary>
    /// Set for the whole time DoDragDrop is running, so further mouse moves don't start a nested
    /// drag and the DragOver handlers know to move the floating label.
    /// </summary>
    bool _IsDragging = false;
    private void TreeView_MouseMove(object sender, MouseEventArgs e)
    {
        // A drag starts only on a mouse move with the left button held and a tree item selected.
        if (_IsDragging == false && e.LeftButton == MouseButtonState.Pressed)
        {
            if (TreeView != null && TreeView.SelectedItem != null)
            {
                if(this.DataContext is SimulationResultViewModel vm)
                {
                    _IsDragging = true;
                    if (TreeView.SelectedItem is AssetMonitoringResult assetResult)
                        vm.DraggedItemName = assetResult.DisplayName;
                    else if (TreeView.SelectedItem is PropertyValueCollection valueCollection)
                    {
                        string name = valueCollection.Description;
                        // A PropertyValueCollection with an empty Description falls back to its
                        // PropertyName for the label.
                        if (name == "") name = valueCollection.PropertyName;
                        
                        vm.DraggedItemName = name;
                    }
                    
                    DraggedItemBorder.Visibility = Visibility.Visible;
                    vm.HighlightBorderIsVisible = true;
                    // DoDragDrop does not return until the drop completes or is cancelled, so the
                    // reset steps below run only after the whole drag is over.
                    DragDrop.DoDragDrop(TreeView, TreeView.SelectedValue, DragDropEffects.Move);
                    // Resets the flag, label text and highlight so the next drag starts from a
                    // clean state, whether the drop succeeded or not.
                    _IsDragging = false;
                    vm.DraggedItemName = "";
                    DraggedItemBorder.Visibility = Visibility.Collapsed;
                    vm.HighlightBorderIsVisible = false;
                }
            }
        }
    }

    private void TreeView_DragOver(object sender, DragEventArgs e)
    {
        if (e.Data.GetDataPresent(typeof(Task))) e.Effects = DragDropEffects.Move;
        else e.Effects = DragDropEffects.None;


        // Refreshes the label text from the tree's current selection on every drag-over event.
        if (this.DataContext is SimulationResultViewModel vm)
        {
            if (TreeView.SelectedItem is AssetMonitoringResult assetResult)
                vm.DraggedItemName = assetResult.DisplayName;
            else if (TreeView.SelectedItem is PropertyValueCollection valueCollection)
            {
                string name = valueCollection.Description;
                if (name == "") name = valueCollection.PropertyName;
                
                vm.DraggedItemName = name;
            }


            if(_IsDragging)
            {
                // Places the floating label 10 units to the right of the pointer by setting its
                // margin relative to this view.
                var mousePosistion = e.GetPosition(this);
                DraggedItemBorder.Margin = new Thickness(mousePosistion.X + 10, mousePosistion.Y, 0, 0);
            }
        }
    }

    private void WpfDiagramControl_Drop(object sender, DragEventArgs e)
    {
        if (sender is WpfDiagramControl diagramControl && this.DataContext is SimulationResultViewModel vm)
        {
            // An asset result replaces all of the chart's data sources, while a property
            // collection is appended to the existing ones.
            if (e.Data.GetDataPresent(typeof(AssetMonitoringResult)))
            {
                AssetMonitoringResult assetResult = (AssetMonitoringResult)e.Data.GetData(typeof(AssetMonitoringResult))!;
                diagramControl.DataSources = vm.GetScottPlotDataFromAsset(assetResult);
            }
            else if (e.Data.GetDataPresent(typeof(PropertyValueCollection)))
            {
                PropertyValueCollection propertyData = (PropertyValueCollection)e.Data.GetData(typeof(PropertyValueCollection))!;
                var plotData = vm.GetScottPlotDataFromPropertyAsset(propertyData);
                // A null result from the view model is reported as an error, and the chart keeps
                // its current data.
                if (plotData == null)
                {
                    vm.ShowError($"Property: {propertyData.PropertyName} was null");
                }
                else
                {
                    diagramControl.DataSources = [.. diagramControl.DataSources, plotData];
                }
            }
        }
    }

    private void Button_Drop(object sender, DragEventArgs e)
    {
        // Marking the drop handled stops it from bubbling further, so enclosing drop handlers
        // don't act on it a second time.
        e.Handled = true;
        TryAddFromDropEvent(e);
    }

    /// <summary>
    /// Each drop adds a new diagram through a view model command; asset results are checked before
    /// property collections, and other data is ignored.
    /// </summary>
    private void TryAddFromDropEvent(DragEventArgs e)
    {
        if (this.DataContext is SimulationResultViewModel vm)
        {
            if (e.Data.GetDataPresent(typeof(AssetMonitoringResult)))
            {
                AssetMonitoringResult assetResult = (AssetMonitoringResult)e.Data.GetData(typeof(AssetMonitoringResult))!;
                vm.AddDiagramWithAssetCommand.Execute(assetResult);
            }
            else if (e.Data.GetDataPresent(typeof(PropertyValueCollection)))
            {
                PropertyValueCollection propertyData = (PropertyValueCollection)e.Data.GetData(typeof(PropertyValueCollection))!;
                vm.AddDiagramWithPropertyCommand.Execute(propertyData);
            }
        }
    }

    private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
        // Assumes the Thumb sits directly in a Grid whose name scope contains a DiagramContainer
        // Grid; the casts throw if the layout differs.
        Grid expanderGrid = (Grid)((Thumb)sender).Parent;
        Grid diagramContainer = (Grid)expanderGrid.FindName("DiagramContainer");

        double newHeight = diagramContainer.ActualHeight + e.VerticalChange;

        // 160 is the minimum height. Example: an ActualHeight of 170 with a VerticalChange of -15
        // gives 155, so that step is ignored.
        if (newHeight < 160) return;

        diagramContainer.Height = newHeight;
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Moves the floating label while the drag is over the grid as well as over the tree.
        if (_IsDragging)
        {
            Point mousePosistion = e.GetPosition(this);
            DraggedItemBorder.Margin = new Thickness(mousePosistion.X + 10, mousePosistion.Y, 0, 0);
        }
    }

    private void Grid_Drop(object sender, DragEventArgs e)
    {
        e.Handled = true;
        TryAddFromDropEvent(e);
    }

    private void SaveCSVButton_Click(object sender, RoutedEventArgs e)
    {
        // The button's Tag is expected to hold the chart's DiagramData.
        if (sender is Button button && button.Tag is DiagramData vm)
        {
            ScottPlotWpfUtilityProvider.SaveToCSV(vm);
        }
    }

    private void ClearButton_Click(object sender, RoutedEventArgs e)
    {
        // The button's Tag is expected to hold the chart control itself.
        if(sender is Button button && button.Tag is WpfDiagramControl control)
        {
            control.FullClearDiagram();
        }
    }

    private void Expander_Drop(object sender, DragEventArgs e)
    {
        // Handling the drop without adding anything stops drops on the expander from reaching the
        // handlers above it.
        e.Handled = true;
    }

    private async void ExportButton_Click(object sender, RoutedEventArgs e)
    {
        var root = DataContext;
        // Without a simulation configuration there is no name for the file, so no dialog is shown.
        if (root is not SimulationResultViewModel vm
            || vm.SimulationConfiguration == null)
            return;

        var saveFileDialog = new Microsoft.Win32.SaveFileDialog
        {
            Filter = ".xlsx Files (*.xlsx)|*.xlsx",
            Title = "Save Excel file",
            FileName = vm.SimulationConfiguration.Identifier + "_Export" + vm.SimulationConfiguration.EndDate?.ToString("yyyy-MM-dd_HH-mm-ss")
        };

        var result = saveFileDialog.ShowDialog();
        // ShowDialog returns a nullable bool, and both null and false mean the user cancelled.
        if (result != true) return;

        string filePath = saveFileDialog.FileName;
        await vm.ExportResultContainerToExcel(filePath);
    }

    /// <summary>
    /// Keeps markers in step: every other chart in the same ListView gets MoveMarker with the same
    /// mouse event, and the chart that raised it is skipped.
    /// </summary>
    private void DiagramControl_MouseMoved(object sender, MouseEventArgs e)
    {
        var parent = FindAncestor<ListView>(sender as DependencyObject);
        if (parent == null) return;

        foreach (var item in parent.Items)
        {
            // Items that have no generated container yet are skipped.
            var container = parent.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
            if (container == null) continue;

            var control = FindDescendant<WpfDiagramControl>(container);
            if (control == null || control == sender) continue;

            control.MoveMarker(e);
        }
    }

    /// <summary>
    /// Walks up the visual parents and returns the nearest match, including the start element
    /// itself, or null at the root.
    /// </summary>
    static T? FindAncestor<T>(DependencyObject? current) where T : DependencyObject
    {
        while (current != null)
        {
            if (current is T t) return t;
            current = VisualTreeHelper.GetParent(current);
        }
        return null;
    }

    /// <summary>
    /// Searches depth-first in child order and returns the first match, including the start element
    /// itself.
    /// </summary>
    T? FindDescendant<T>(DependencyObject? current) where T : DependencyObject
    {
        if (current == null)
            return null;

        if (current is T result)
            return result;

        int childrenCount = VisualTreeHelper.GetChildrenCount(current);
        for (int i = 0; i < childrenCount; i++)
        {
            var child = VisualTreeHelper.GetChild(current, i);

            var found = FindDescendant<T>(child);
            if (found != null)
                return found;
        }

        return null;
    }


}
