/*
 * Shows the selected workflow's document in an embedded WebView2 browser. Navigation is started
 * from two places: when the browser core finishes initializing, and when the view model reports a
 * change to SelectedWorkflow or CurrentWorkflowFile. Because CoreWebView2 stays null until
 * initialization is done, earlier changes are skipped, and the initialization handler catches up
 * afterwards.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for WorkflowsView.xaml
/// </summary>
public partial class WorkflowsView : UserControl
{
    public WorkflowsView()
    {
        InitializeComponent();

        Loaded += WorkflowsView_Loaded;
        DataContextChanged += WorkflowsView_DataContextChanged;
    }

    /// <summary>
    /// async void, so exceptions from initialization are not returned to the caller.
    /// </summary>
    private async void WorkflowsView_Loaded(object sender, RoutedEventArgs e)
    {
        var control = WebViewControl;
        if (control == null) return;

        // The handler is attached before the await so that the completion event can't be missed.
        control.CoreWebView2InitializationCompleted += Control_CoreWebView2InitializationCompleted;

        await control.EnsureCoreWebView2Async();
     
    }

    private void WorkflowsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if(e.OldValue is WorkflowsViewModel oldVm)
        {
            oldVm.PropertyChanged -= ViewModel_PropertyChanged;
        }

        if(e.NewValue is WorkflowsViewModel newVm)
        {
            newVm.PropertyChanged += ViewModel_PropertyChanged;
        }
    }

    private void ViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        var propertyName = e.PropertyName;
        // A null or blank name is skipped here, even though that normally means all properties
        // changed.
        if (string.IsNullOrWhiteSpace(propertyName)) return;


        if (!propertyName.Equals(nameof(WorkflowsViewModel.SelectedWorkflow))
            && !propertyName.Equals(nameof(WorkflowsViewModel.CurrentWorkflowFile)))
        {
            return;
        }

        // Both properties lead to the same navigation, which always uses SelectedWorkflow's
        // AbsolutePath.
        NavigateToSelectedWorkflow();
    }

    private void Control_CoreWebView2InitializationCompleted(object? sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
    {
        NavigateToSelectedWorkflow();
    }

    private void NavigateToSelectedWorkflow()
    {
        if (this.DataContext is not WorkflowsViewModel vm) return;

        var core = WebViewControl.CoreWebView2;

        // The core is null until initialization completes, so calls made before then do nothing.
        if (core == null) return;

        Workflow?  workflow = vm.SelectedWorkflow;

        var workflowPath = workflow?.AbsolutePath;

        // A missing workflow or a blank path leaves the current page in place.
        if (string.IsNullOrWhiteSpace(workflowPath)) return;

        core.Navigate(workflowPath);
    }
}
