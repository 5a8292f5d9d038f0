/*
 * Shows an execution priority through its template and reports any mouse press on the template's
 * catcher grid as Selected. The priority is a dependency property defaulting to 9999 that the
 * template can bind to, and the click wiring exists only if the template supplies a Grid named
 * PART_MouseCatcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TorleLor.Editor.Controls.Utility;

/// <summary>
/// Control that is overlaid the canvas of a simulation item to indicate the order of execution (and manages this halfway).
/// </summary>
public class ExecutionPriorityOverlayControl : UserControl
{
    #region Events

    /// <summary>
    /// Raised, when the control is clicked.
    /// </summary>
    public event EventHandler Selected;

    #endregion

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        var template = Template;

        if (template.FindName("PART_MouseCatcher", this) is Grid mouseCatch)
        {
            mouseCatch.PreviewMouseDown += MouseCatcherGrid_PreviewMouseDown;
        }
    }

    /// <summary>
    /// Uses the preview event, which tunnels, so a press is reported even when a child of the grid
    /// handles the ordinary MouseDown; the event is not marked handled.
    /// </summary>
    private void MouseCatcherGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        RaiseSelected();
    }

    private void RaiseSelected() => Selected?.Invoke(this, EventArgs.Empty);

    public int ExecutionPriority
    {
        get { return (int)GetValue(ExecutionPriorityProperty); }
        set { SetValue(ExecutionPriorityProperty, value); }
    }

    public static readonly DependencyProperty ExecutionPriorityProperty
        = DependencyProperty.Register(
            nameof(ExecutionPriority),
            typeof(int),
            typeof(ExecutionPriorityOverlayControl),
            new PropertyMetadata(9999, ExecutionPriorityPropertyChanged)
            );

    private static void ExecutionPriorityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }
}
