/*
 * Turns a right-click on the selection frame's thumb into one of five context-menu commands and
 * re-raises each one as an event, the line and removal commands with a mode value; the actual
 * straightening, removal or inspection is left to subscribers. The constructor fills the
 * menu-item-to-handler map first and then builds the menu from it, so the map must exist before
 * CreateContextMenu runs. OnApplyTemplate hooks the template's thumb to the base drag and
 * double-click handlers and to the right-click handler that opens the menu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using TorleLor.Editor.Enums;
using TorleLor.Editor.Controls.Utility;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Controls.Workspace;

/// <summary>
/// The selection border to select more than one <see cref="EditorWorkspaceItem"/> and present them with a 
/// dashed and lightly darkened border.
/// </summary>
public class SelectionBorderItem : EditorWorkspaceItem, IInspectDKChanges
{
    #region Fields

    /// <summary>
    /// Pairs each menu item with the handler its Click is subscribed to; the menu is built from
    /// this map once, so each entry here becomes one command.
    /// </summary>
    private readonly Dictionary<MenuItem, RoutedEventHandler> _MenuItemsAndHandler;

    private readonly ContextMenu _ContextMenu;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructs the <see cref="SelectionBorderItem"/>.
    /// </summary>
    public SelectionBorderItem()
    {
        _MenuItemsAndHandler = new()
        {
            { new MenuItem { Header = "Transform lines to straight lines"}, TransformToStraightLinesMenuItem_Click },
            { new MenuItem { Header = "Transform lines to smart lines" }, TransformToSmartLinesMenuItem_Click },
            { new MenuItem { Header = "Remove lines" }, RemoveConnectionsMenuItem_Click },
            { new MenuItem { Header = "Remove all" }, RemoveAllMenuItem_Click},
            { new MenuItem { Header = "Inspect value changes in selection" }, InspectDatakonfigChangesInSelection_Click },
        };

        // Must follow the map initialiser because CreateContextMenu reads it; the same menu
        // instance is reused for every right-click.
        _ContextMenu = CreateContextMenu();
    }

    #endregion

    #region Events

    /// <summary>
    /// Raised, when the transformation of lines is requested.
    /// </summary>
    public event EventHandler<TransformLinesEventArgs> TransformLines;

    /// <summary>
    /// Raised, when the removal of objects (lines and shapes) is requested.
    /// </summary>
    public event EventHandler<RemoveSelectedElementsEventArgs> RemoveElements;

    /// <summary>
    /// Raised, when inspection of Datakonfig changes is requested.
    /// </summary>
    public event Events.InspectDatakonfigChangesHandler InspectDatakonfigChanges;

    #endregion

    #region Methods

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // If the template has no Thumb named PART_ThumbControl, nothing is wired, so the frame can
        // neither be dragged nor show its menu.
        if (Template.FindName("PART_ThumbControl", this) is Thumb thumbControl)
        {
            thumbControl.DragStarted += Container_DragStarted;
            thumbControl.DragDelta += Container_DragDelta;
            thumbControl.DragCompleted += Container_DragCompleted;

            thumbControl.MouseDoubleClick += Container_MouseDoubleClick;
            thumbControl.MouseRightButtonDown += ThumbControl_MouseRightButtonDown;
        }
    }

    private void ThumbControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Closing an open menu before setting IsOpen again makes a repeated right-click reopen it.
        // Marking the event handled stops it from bubbling further up the tree.
        if (_ContextMenu.IsOpen)
            _ContextMenu.IsOpen = false;

        _ContextMenu.IsOpen = true;
        e.Handled = true;
    }

    private ContextMenu CreateContextMenu()
    {
        var contextMenu = new ContextMenu();

        foreach (var (menuItem, handler) in _MenuItemsAndHandler)
        {
            menuItem.Click += handler;
            contextMenu.Items.Add(menuItem);
        }

        return contextMenu;
    }

    private void RemoveAllMenuItem_Click(object sender, RoutedEventArgs e) => RaiseRemoveElements(RemoveSelectedElementsType.All);

    private void RemoveConnectionsMenuItem_Click(object sender, RoutedEventArgs e) => RaiseRemoveElements(RemoveSelectedElementsType.Connections);

    private void InspectDatakonfigChangesInSelection_Click(object sender, RoutedEventArgs e) => RaiseInspectDatakonfigChanges();

    private void TransformToStraightLinesMenuItem_Click(object sender, RoutedEventArgs e) => RaiseTransformLines(TransformLineMode.Straight);

    private void TransformToSmartLinesMenuItem_Click(object sender, RoutedEventArgs e) => RaiseTransformLines(TransformLineMode.Smart);

    private void RaiseInspectDatakonfigChanges() => InspectDatakonfigChanges?.Invoke(this, new());

    /// <summary>
    /// Subscribers read the chosen mode from the args; for example, the straight-lines item passes
    /// ToSimpleLine. With no subscribers, the click has no effect.
    /// </summary>
    private void RaiseTransformLines(TransformLineMode lineMode)
        => TransformLines?.Invoke(this, new(lineMode));

    /// <summary>
    /// Remove lines and Remove all share this event, and subscribers tell them apart by the type in
    /// the args.
    /// </summary>
    private void RaiseRemoveElements(RemoveSelectedElementsType type)
    => RemoveElements?.Invoke(this, new(type));    

    #endregion
}
