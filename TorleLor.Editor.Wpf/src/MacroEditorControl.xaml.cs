/*
 * Connects WPF input on the macro editor to its view model's commands. The markup routes preview
 * key and mouse events to this class. It tracks the DataContext so that only the current
 * MacroEditorViewModel is subscribed, and when that model reports an IsBusy change, it waits
 * briefly and forces a layout pass for the hosted busy overlay.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TorleLor.Editor.ViewModels;
using SiMon_Common.Enums;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Editor
{
    [INotifyPropertyChanged]
    public partial class MacroEditorControl : UserControl
    {
        public MacroEditorControl()
        {
			InitializeComponent();
			DataContextChanged += MacroEditorControl_DataContextChanged;
        }

        /// <summary>
        /// The key and mouse handlers require DataContext to be a MacroEditorViewModel, since this
        /// cast is their only route to the commands.
        /// </summary>
        public MacroEditorViewModel ViewModel => (MacroEditorViewModel)DataContext;

		private void MacroEditorControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Detaching from the replaced model stops its IsBusy changes from still forcing layout
			// here.
			if (e.OldValue is MacroEditorViewModel oldVM)
				oldVM.PropertyChanged -= ViewModel_PropertyChanged;

			if (e.NewValue is MacroEditorViewModel newVM)
				newVM.PropertyChanged += ViewModel_PropertyChanged;
		}

		private async void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var propName = e.PropertyName;
			if (string.IsNullOrWhiteSpace(propName))
				return;

			// The comparison is ordinal and case-sensitive, so only the exact name "IsBusy"
			// passes.
			if (!propName.Equals("IsBusy"))
				return;

			// Let BusyControl create its elements and allow layout/measure to run.
			await System.Threading.Tasks.Task.Delay(5);
			await Dispatcher.Yield();
			this.UpdateLayout();
		    Trace.TraceInformation("UpdateLayout after IsBusy changed");
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private async void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            await TryHandleKeyboardEvents(e);
        }

        private async Task TryHandleKeyboardEvents(KeyEventArgs e)
        {
            var key = e.Key; 
            // The numeric value is reused as is, so KeyboardKey must match WPF Key values.
            var keyboardKey = (KeyboardKey)key;

            var command = ViewModel.HandleKeyPressCommand;

            if (command.CanExecute(keyboardKey))
                await command.ExecuteAsync(keyboardKey);
        }

        private void Control_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var command = ViewModel.SetActiveWorkspaceManagerCommand;
            if (command.CanExecute(null))
                command.Execute(null);

            // Leaving the event unhandled lets the click continue to the editor's own elements.
            e.Handled = false;
        }
    }
}
