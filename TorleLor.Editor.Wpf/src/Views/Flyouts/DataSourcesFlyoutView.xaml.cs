/*
 * Side panel that turns a left-button release on its list into an Add action on the
 * DataSourcesFlyoutViewModel's template command. On every data context change, the property-change
 * subscription moves from the old view model to the new one. This lets the view clear the
 * selection in Functions_ListView when SelectedMacroTemplate becomes null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using SiMon_Classes;
using TorleLor.Editor.Enums;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Views.Flyouts;

public partial class DataSourcesFlyoutView : UserControl
{
    public DataSourcesFlyoutView()
    {
        InitializeComponent();
        // This is attached in the constructor, so the first data context assigned after
        // construction is hooked as well.
        DataContextChanged += FunctionsFlyoutView_DataContextChanged;
    }

   
    public DataSourcesFlyoutViewModel? ViewModel
    {
        get => (DataSourcesFlyoutViewModel?)DataContext;
    }

    // Relay property changes from the viewmodel to the view
    private void FunctionsFlyoutView_DataContextChanged(object? sender, DependencyPropertyChangedEventArgs e)
    {
        // Detaching the old view model keeps a replaced view model from clearing this list or
        // holding this view through its event.
        if (e.OldValue is DataSourcesFlyoutViewModel oldViewModel)
        {
            oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        if (e.NewValue is DataSourcesFlyoutViewModel newViewModel)
        {
            newViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }
    }

    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not DataSourcesFlyoutViewModel viewModel) return;
        if (string.IsNullOrWhiteSpace(e.PropertyName)) return;
        // nameof is evaluated at compile time, so a null ViewModel is safe to name here; changes
        // to every other property return early.
        if (!e.PropertyName.Equals(nameof(ViewModel.SelectedMacroTemplate))) return;
        // A non-null selection leaves the list alone; only null clears it.
        if(viewModel.SelectedMacroTemplate == null)
            Functions_ListView.UnselectAll();
    }

    private void FunctionsListViewGridMouseUpHandler(object sender, MouseButtonEventArgs e)
    {
        // Only the left button counts. The Add action carries no reference to the clicked row.
        if(e.ChangedButton != MouseButton.Left) return;
        if (ViewModel is null) return;
        ExecuteTemplateAction(EditorFunctionAction.AddPreview);
    }
    
    // Executes an action
    private void ExecuteTemplateAction(EditorFunctionAction action)
    {
        if (ViewModel is null) return;
        IAsyncRelayCommand<EditorFunctionAction> command = ViewModel.ExecuteTemplateActionCommand;
        // The CanExecute check skips Add when the command disallows it; Execute starts the
        // asynchronous command and returns at once.
        if (command.CanExecute(action))
        {
            command.Execute(action);
        }
    }

    

}
