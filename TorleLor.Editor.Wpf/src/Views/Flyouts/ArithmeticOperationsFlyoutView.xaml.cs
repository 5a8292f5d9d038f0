/*
 * Side panel that turns a left-button release on its list into an Add action on the view model's
 * template command. Each time the data context changes, the view moves its property-change
 * subscription from the old view model to the new one. With that subscription in place, setting
 * the view model's SelectedMacroTemplate to null also clears the selection in Functions_ListView.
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

public partial class ArithmeticOperationsFlyoutView : UserControl
{
    public ArithmeticOperationsFlyoutView()
    {
        InitializeComponent();
        // The handler is attached before any data context is set, so the first view model assigned
        // is also hooked.
        DataContextChanged += FunctionsFlyoutView_DataContextChanged;
    }

   
    public ArithmeticOperationsFlyoutViewModel? ViewModel
    {
        get => (ArithmeticOperationsFlyoutViewModel?)DataContext;
    }

    // Relay property changes from the viewmodel to the view
    private void FunctionsFlyoutView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Unhooking the replaced view model stops it from keeping this view alive through its
        // event, and stops it from clearing this list.
        if (e.OldValue is ArithmeticOperationsFlyoutViewModel oldViewModel)
        {
            oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        if (e.NewValue is ArithmeticOperationsFlyoutViewModel newViewModel)
        {
            newViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }
    }

    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not ArithmeticOperationsFlyoutViewModel viewModel) return;
        if (string.IsNullOrWhiteSpace(e.PropertyName)) return;
        // nameof only produces the text "SelectedMacroTemplate", so a null ViewModel is never
        // dereferenced here; changes to every other property are ignored.
        if (!e.PropertyName.Equals(nameof(ViewModel.SelectedMacroTemplate))) return;
        // Only a null selection is mirrored; a new non-null template leaves the list's selection
        // unchanged.
        if(viewModel.SelectedMacroTemplate == null)
            Functions_ListView.UnselectAll();
    }

    private void FunctionsListViewGridMouseUpHandler(object sender, MouseButtonEventArgs e)
    {
        // Right or middle button releases are ignored. Add is sent without the row under the
        // pointer.
        if(e.ChangedButton != MouseButton.Left) return;
        if (ViewModel is null) return;
        ExecuteTemplateAction(EditorFunctionAction.AddPreview);
    }
    
    // Executes an action
    private void ExecuteTemplateAction(EditorFunctionAction action)
    {
        if (ViewModel is null) return;
        IAsyncRelayCommand<EditorFunctionAction> command = ViewModel.ExecuteTemplateActionCommand;
        // While the command refuses Add, nothing happens; Execute starts the asynchronous command
        // without waiting for it.
        if (command.CanExecute(action))
        {
            command.Execute(action);
        }
    }

    

}
