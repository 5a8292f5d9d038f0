using CommunityToolkit.Mvvm.Messaging;
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Information;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Services;
using SiMon_CommonControls.WPF.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SiMon_Classes;
using SiMon_CommonControls.WPF.Business;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Orientation = System.Windows.Controls.Orientation;
using Point = System.Windows.Point;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using System.ComponentModel;
using System.Windows.Media.Media3D;

namespace TorleLor.Editor.Controls;

public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        
        // Register Object Dimension Change Button Events
        if (Template.FindName("PART_DimensionButton", this) is Button dimensionButton)
        {
            dimensionButton.Click += DimensionButton_Click;
        }

        // Register Priority Change Button Events
        if (Template.FindName("PART_PriorityButton", this) is Button priorityButton)
        {
            priorityButton.Click += PriorityButton_Click;
        }


        // Store PathFinding Raster Grids
        if (Template.FindName("PART_PathFindingRasterGrid", this) is Grid pathFindingRasterGrid)
        {
            _PathFindingRasterGrid = pathFindingRasterGrid;
        }

        // Register Item Detail Flyout Events
        if (Template.FindName("PART_ItemDetailFlyout", this) is Flyout itemDetailFlyout)
        {
            itemDetailFlyout.MouseDown += DetailFlyout_MouseDown;
            itemDetailFlyout.MouseUp += DetailFlyout_MouseUp;
        }

        // Register Search Type ComboBox Events
        if (Template.FindName("PART_SearchType_ComboBox", this) is ComboBox searchtypeComboBox)
        {
            searchtypeComboBox.SelectionChanged += SearchTypeComboBox_SelectionChanged;
            _SearchTypeComboBox = searchtypeComboBox;
        }

        // Register Search Button Events
        if (Template.FindName("PART_StartSearchButton", this) is Button searchButton)
        {
            searchButton.Click += StartSearch_Button_Click;
        }

        // Register Search All Pages CheckBox Events
        if (Template.FindName("PART_SearchAllPages_CheckBox", this) is CheckBox searchAllPagesCheckBox)
        {
            // The checkbox starts from the current property value before the handlers are
            // attached, so the initial assignment does not raise them.
            searchAllPagesCheckBox.IsChecked = SearchAllPages;
            searchAllPagesCheckBox.Checked += (_, _) => SearchAllPages = true;
            searchAllPagesCheckBox.Unchecked += (_, _) => SearchAllPages = false;
        }

        // Register Select Found Items Button Events
        if (Template.FindName("PART_SelectFoundItemsButton", this) is Button selectFoundButton)
        {
            selectFoundButton.Click += SelectFoundItems_Button_Click;
        }

        // Register Reset Search Button Events
        if (Template.FindName("PART_ResetSearchButton", this) is Button resetSearchButton)
        {
            resetSearchButton.Click += ResetSearch_Button_Click;
        }

        // Register PathFinding Raster Button Events
        if (Template.FindName("PART_UpdatePathFindingRasterButton", this) is Button pathFindingRasterButton)
        {
            pathFindingRasterButton.Click += UpdatePathFindingRaster_Button_Click;
        }

        // Register Clear PathFinding Raster Button Events
        if (Template.FindName("PART_RemovePathFindingRasterButton", this) is Button clearPathFindingRasterButton)
        {
            clearPathFindingRasterButton.Click += RemovePathFindingRaster_Button_Click;
        }

        // Register Layer Menu Flyout Events
        if (Template.FindName("PART_LayerMenuFlyout", this) is Flyout layerMenuFlyout)
        {
            layerMenuFlyout.MouseDown += DetailFlyout_MouseDown;
            layerMenuFlyout.MouseUp += DetailFlyout_MouseUp;
        }

        // Register Settings Flyout Events
        if (Template.FindName("PART_SettingsFlyout", this) is WorkspaceSettingsFlyout settingsFlyout)
        {
            settingsFlyout.SettingsSaved += SettingsFlyout_SettingsSaved;
            settingsFlyout.OpenCacheAnalysisRequest += SettingsFlyout_OpenCacheAnalysisRequest;
            settingsFlyout.SaveCurrentEditorConfigurationRequest += SettingsFlyout_SaveCurrentEditorConfigurationRequest;
            // The flyout is filled with the current settings before it is stored and shown.
            settingsFlyout.SetInitValues(_CurrentWorkspaceSettings);

            _WorkspaceSettingsFlyout = settingsFlyout;
        }
        
        // Register Parent Grid Events
        if (Template.FindName("PART_ContentGridParent", this) is Grid contentParentGrid)
        {
            contentParentGrid.MouseDown += ContentParentGrid_MouseDown;
            contentParentGrid.MouseMove += ContentParentGrid_MouseMove;
            contentParentGrid.MouseUp += ContentParentGrid_MouseUp;
            contentParentGrid.MouseLeave += ContentParentGrid_MouseLeave;

            // Grid references are kept only when the template provides the part; otherwise the
            // field stays unset.
            _ContentGridParent = contentParentGrid;
        }
        
        // Register ZoomAndPanControl Events
        if (Template.FindName("PART_ZoomAndPanControl", this) is ZoomAndPanControl controlAndPanControl)
        {
            controlAndPanControl.MouseDown += ZoomAndPanControl_MouseDown;
            controlAndPanControl.MouseUp += ZoomAndPanControl_MouseUp;
            controlAndPanControl.MouseMove += ZoomAndPanControl_MouseMove;
            controlAndPanControl.MouseWheel += ZoomAndPanControl_MouseWheel;

            controlAndPanControl.MouseEnter += ZoomAndPanControl_MouseEnter;
            controlAndPanControl.MouseLeave += ZoomAndPanControl_MouseLeave;

            _ZoomAndPanControl = controlAndPanControl;
        }

        // Register Cached Items Control Button Events
        if (Template.FindName("PART_CachedModelsButton", this) is Button cacheModelsButton)
        {
            cacheModelsButton.Click += CachedModelsButton_Click;
        }

        if (Template.FindName("PART_CachedVariablesButton", this) is Button cacheVariablesButton)
        {
            cacheVariablesButton.Click += CachedVariablesButton_Click;
        }

        if (Template.FindName("PART_CachedConnectionsButton", this) is Button cacheConnectionsButton)
        {
            cacheConnectionsButton.Click += CachedConnectionsButton_Click;
        }
    }
    
    #region Events

    /// <summary>
    /// Starts the Save routine for the current configuration.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void SettingsFlyout_SaveCurrentEditorConfigurationRequest(object? sender, SaveCurrentEditorConfigurationEventArgs e)
    {
        // A save requested from the settings flyout uses the same routine as Ctrl+S.
        SaveCurrentConfiguration();
    }

    /// <summary>
    /// Sends the message to save the current configuration to the ControlMessenger to all connected child elements.
    /// </summary>
    private void SaveCurrentConfiguration()
    {
        SaveCurrentConfigurationMessage message = new SaveCurrentConfigurationMessage();
        // Saving is broadcast as a message, so every listening child saves its own state.
        ControlMessenger.Send(message);
    }
    
    /// <summary>
    /// Forwards a cache analysis request received by the settings flyout.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void SettingsFlyout_OpenCacheAnalysisRequest(object? sender, OpenCacheAnalysisWindowEventArgs e)
    {
        // The request is re-raised with this workspace as sender and the same arguments.
        OpenCacheAnalysisWindowRequest?.Invoke(this, e);
    }
    
    /// <summary>
    /// Starts the dimension change workspace settings dialog.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private async void DimensionButton_Click(object sender, RoutedEventArgs e)
    {
        await OpenWorkspaceSettings(WorkspaceSetting.Display);
    }
    
    /// <summary>
    /// Handles clicks on the priority button; currently without any action.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void PriorityButton_Click(object sender, RoutedEventArgs e)
    {
        
    }

    /// <summary>
    /// Forwards any KeyDown event of the parent element to the TriggerKeyDown() event method.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private async void ParentElement_KeyDown(object sender, KeyEventArgs e)
    {
        await TriggerKeyDown(e);
    }
    
    /// <summary>
    /// Handles all underlying operations after a KeyDown event, especially the keyboard shortcuts.
    /// </summary>
    /// <param name="e">KeyDown event args</param>
    /// <returns>Returns an awaitable task</returns>
    public async Task TriggerKeyDown(KeyEventArgs e)
    {
        bool ctrlPressed = HotkeyHelper.CtrlPressed();
        bool altPressed = HotkeyHelper.AltPressed();
        bool shiftPressed = HotkeyHelper.ShiftPressed();
        
        // The shortcut result decides whether the key event is marked handled, so unmatched keys
        // keep routing to other elements.
        e.Handled = await KeyboardShortcutHandler(e.Key, ctrlPressed, altPressed, shiftPressed);
    }

    /// <summary>
    /// Handles the underlying operations for Key shortcuts to specific editor actions.
    /// </summary>
    /// <param name="key">The key that was pressed</param>
    /// <param name="ctrlPressed">Flag, if the CTRL key is pressed</param>
    /// <param name="altPressed">Flag, if the ALT key is pressed</param>
    /// <param name="shiftPressed">Flag, if the SHIFT key is pressed</param>
    /// <returns>Returns an awaitable task with the boolean result flag value, if the event was handled</returns>
    private async Task<bool> KeyboardShortcutHandler(Key key, bool ctrlPressed, bool altPressed, bool shiftPressed)
    {
        switch (key)
        {
            case Key.A when ctrlPressed:
                TraceMessage($"Ctrl + {Key.A} recognized");
                SelectAllItems();
                return true;

            case Key.Escape:
                TraceMessage($"{Key.Escape} recognized");
                await ClearOpenFlyouts();
                ClearSelectedItems(true);
                TraceCurrentSelection();
                // Escape clears flyouts and the selection but still reports the key as not
                // handled, so other handlers also receive it.
                return false;

            case Key.Delete:
                TraceMessage($"{Key.Delete} recognized");
                await DeleteSelectedItems();
                return true;

            // This shortcut only toggles debug menus when Ctrl, Shift and Alt are all held
            // together.
            case Key.F7 when ctrlPressed && shiftPressed && altPressed:
                TraceMessage($"Ctrl + Shift + Alt + {Key.F7} recognized");
                ShowDebugMenus = !ShowDebugMenus;
                return true;

            case Key.C when ctrlPressed:
                TraceMessage($"Ctrl + {Key.C} recognized");
                // Copy and cut share one routine; the flag selects whether the copied items are
                // removed.
                return AttemptCopySelectionIntoClipboard(false);

            case Key.X when ctrlPressed:
                TraceMessage($"Ctrl + {Key.X} recognized");
                return AttemptCopySelectionIntoClipboard(true);

            case Key.V when ctrlPressed:
                TraceMessage($"Ctrl + {Key.V} recognized");
                // Shift is passed on so Ctrl+Shift+V can paste differently from Ctrl+V.
                return await AttemptPastingClipboard(shiftPressed);

            case Key.F when ctrlPressed:
                TraceMessage($"Ctrl + {Key.F} recognized");
                await OpenSearchFlyout();
                return true;

            case Key.S when ctrlPressed:
                TraceMessage($"Ctrl + {Key.S} recognized");
                SaveCurrentConfiguration();
                return true;
            
            case Key.Z when ctrlPressed:
                TraceMessage($"Ctrl + {Key.Z} recognized");
                await TryUndo();
                return true;
            
            // Arrow keys move the selection without a modifier and are always reported handled, so
            // they do not scroll or move focus elsewhere.
            case Key.Up or Key.Down or Key.Left or Key.Right:
                MoveSelectedItemsWithKeyboard(key);
                return true;

            default:
                return false;
        }
    }
    
    private async Task TryUndo()
    {
        var history = History;
        // Undo is a no-op without a history or when nothing can be undone.
        if (history == null) return;
        if (!history.CanUndo()) return;

        await history.UndoAsync();
    }
    
    /// <summary>
    /// Handles the content grid mouse down events according to the current editor mode.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private async void ContentParentGrid_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Only the left button starts selection or erasing; other buttons are left to other
        // handlers.
        if (e.ChangedButton != MouseButton.Left) return;

        switch (CurrentMode)
        {
            case CurrentEditorMode.Selecting:
                await HandleContentGridMouseDownForSelectingMode();
                break;
            case CurrentEditorMode.Erasing:
                await HandleContentGridMouseDownForErasingMode();
                break;
        }
    }
    
    /// <summary>
    /// Handles the underlying actions, when the content grid gets clicked while selecting mode is active.
    /// </summary>
    /// <returns>Returns an awaitable task</returns>
    private async Task HandleContentGridMouseDownForSelectingMode()
    {
        // Focus is taken first so keyboard shortcuts reach this workspace after a click.
        Focus();
        
        // While an io connection waits for its second end, clicks on the grid must not start a
        // selection.
        if (CurrentAction == CurrentEditorAction.WaitingForSecondInputSelection)
        {
            TraceMessage("Currently waiting for second io input");
            return;
        }
        
        Point currentPosition = Mouse.GetPosition(ContentGrid);

        // The checks run in order of priority: selection border, editor item, line, and only then
        // an empty-space drag; each earlier hit stops the rest.
        if (IsMouseOverSelectionBorder(currentPosition))
        {
            TraceMessage("MouseDown hit the selection border");
            return;
        }
        
        if (IsMouseOverEditorItem(currentPosition))
        {
            TraceMessage("MouseDown hit an editor item");
            return;
        }

        if (IsMouseOverLine(currentPosition, out EditorLine? lineUnderMousePosition) && lineUnderMousePosition != null)
        {
            if (!lineUnderMousePosition.IsHitTestVisible) return;
                
            TraceMessage("MouseDown hit an editor line");
            await HandleMouseOverLineDuringMouseDown(lineUnderMousePosition);
            return;
        }
        
        // A second mouse down during an active drag must not create another selection rectangle.
        if (CurrentAction == CurrentEditorAction.OpenMultiSelectionGrid) return;
        
        HandleMouseDownStartingMultiSelection(currentPosition);
    }

    /// <summary>
    /// Handles the underlying actions, when the content grid gets clicked while erasing mode is active.
    /// </summary>
    /// <returns>Returns an awaitable task</returns>
    private async Task HandleContentGridMouseDownForErasingMode()
    {
        Focus();
        
        // The action is set before erasing so that following mouse moves keep erasing until
        // release.
        CurrentAction = CurrentEditorAction.Erasing;
        SendTraceActivity("Starting erasing mode", false);
        SetEraserActive();
        await Erase();
    }
    
    /// <summary>
    /// Detects mouse move events over the parent element, forwards them to the current editor action mode.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private async void ContentParentGrid_MouseMove(object sender, MouseEventArgs e)
    {
        Point currentPosition = Mouse.GetPosition(ContentGrid);
        
        // Erasing mode has a own mouse event handling
        if (CurrentAction == CurrentEditorAction.Erasing)
        {
            await Erase();
            return;
        }
        
        // Prevent moving the viewport with the ZoomAndPanControl
        if (CurrentAction == CurrentEditorAction.MovingItemsByDragging)
        {
            e.Handled = true;
            return;
        }
        
        // Process multi selection changes
        // Note: This grid is NOT in the default visual tree, it gets generated dynamically during the multi selection process.
        FrameworkElement? selectionElement = _CurrentSelectionSpanItem;
        if (CurrentAction == CurrentEditorAction.OpenMultiSelectionGrid && selectionElement != null)
        {
            HandleMouseMoveDuringMultiSelection(currentPosition, selectionElement);
            e.Handled = true;
            return;
        }
        
        // Hover updates only happen when no erasing, item move or drag is in progress.
        HandleMouseOverLineDuringMouseMove(currentPosition);
    }

    /// <summary>
    /// Stops erasing when the mouse leaves the borders of the content grid while the left button is pressed. 
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private async void ContentParentGrid_MouseLeave(object sender, MouseEventArgs e)
    {
        // Leaving the grid with the button held ends erasing, since the release would occur
        // outside this handler.
        if (CurrentMode == CurrentEditorMode.Erasing && e.LeftButton == MouseButtonState.Pressed)
        {
            SetEraserInactive();
            await ResetActionStatus();
            return;
        }
    }

    /// <summary>
    /// Stops erasing or multi-selection mode when they are released within the parent element.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private async void ContentParentGrid_MouseUp(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton != MouseButton.Left) return;
        
        if (CurrentMode == CurrentEditorMode.Erasing)
        {
            SetEraserInactive();
            await ResetActionStatus();
            return;
        }
        
        if (CurrentMode == CurrentEditorMode.Selecting) 
        {
            // A mouse down that selected a line sets this flag, so its release does not end a
            // selection and clear the line.
            if (_SkipNextMouseUp)
            {
                _SkipNextMouseUp = false;
                return;
            }
            
            await FinishMultiSelection();
        }

    }

    #endregion

    #region HelperMethods

    /// <summary>
    /// Handles the action when the mouse moves over an editor line.
    /// </summary>
    /// <param name="currentPosition">Current mouse position</param>
    private void HandleMouseOverLineDuringMouseMove(Point currentPosition)
    {
        if (IsMouseOverLine(currentPosition, out EditorLine? lineUnderMousePosition))
        {
            if (lineUnderMousePosition == null) return;
            if (!lineUnderMousePosition.IsHitTestVisible)
            {
                return;
            }
            
            // The line under the mouse pointer hasn't changed
            if (_HoveredLine == lineUnderMousePosition)
            {
                return;
            }
            
            // If this is the selected line, don't change its highlighted status
            if (_SelectedLine == lineUnderMousePosition)
            {
                _HoveredLine?.SetStatus(EditorItemStatus.Idle);
                _HoveredLine = null;
                return;
            }
            
            // A new line is hovered, reset the old hovered line and set the new one
            _HoveredLine?.SetStatus(EditorItemStatus.Idle);
            lineUnderMousePosition?.SetStatus(EditorItemStatus.Hovered);
            _HoveredLine = lineUnderMousePosition;
            return;
        }
        
        // No hover when out of range
        _HoveredLine?.SetStatus(EditorItemStatus.Idle);
        _HoveredLine = null;
    }
    
    /// <summary>
    /// Handles the action when the mouse is over an editor line on a mouse down event.
    /// </summary>
    /// <param name="lineUnderMousePosition">Editor line under the current mouse position</param>
    /// <returns>Returns an awaitable task</returns>
    private async Task HandleMouseOverLineDuringMouseDown(EditorLine lineUnderMousePosition)
    {
        // The action is set before the reset and selection steps, which the following reset call
        // may rely on.
        CurrentAction = CurrentEditorAction.WaitingForLineAction;

        // The hover reference is dropped so the hovered-line logic does not later reset the now
        // selected line to Normal.
        if (_HoveredLine == lineUnderMousePosition)
        {
            _HoveredLine = null;
        }
            
        if (_SelectedLine != null)
        {
            _SelectedLine.SetStatus(EditorItemStatus.Idle);
        }

        // Other state is reset first, then the line is selected, so the reset cannot undo the new
        // selection.
        await ResetActionStatus(true, true, false, true);
        _SelectedLine = lineUnderMousePosition;
        lineUnderMousePosition?.SetStatus(EditorItemStatus.Selected);
        // The matching mouse up is skipped so it does not finish a multi-selection and clear this
        // line.
        SkipNextMouseUp();
    }

    /// <summary>
    /// Handles MouseUp events of the detail flyout to prevent event bubbling to the parent elements.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void DetailFlyout_MouseUp(object sender, MouseButtonEventArgs e)
    {
        // Marked handled so clicks in the flyout do not bubble to the content grid and start a
        // selection.
        e.Handled = true;
    }

    /// <summary>
    /// Handles MouseDown events of the detail flyout to prevent event bubbling to the parent elements.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void DetailFlyout_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Marked handled so clicks in the flyout do not bubble to the content grid and start a
        // selection.
        e.Handled = true;
    }
    
    /// <summary>
    /// Handles the start of the multi selection mode.
    /// </summary>
    /// <param name="mousePosition">Current mouse position</param>
    private void HandleMouseDownStartingMultiSelection(Point mousePosition)
    {
        CurrentEditorAction newMode = CurrentEditorAction.OpenMultiSelectionGrid;
        
        // The drag only starts if the current action allows switching to multi-selection.
        if (!IsActionChangePossible(newMode)) return;
        
        CurrentAction = newMode;
            
        // The press point is stored as the fixed corner for resizing and the final hit test.
        _MultiSelectionGridStartingPosition = mousePosition;

        _CurrentSelectionSpanItem = new Border
        {
            BorderThickness = new Thickness(1),
            BorderBrush = Brushes.Black,
            Background = SelectionBackgroundBrush,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(mousePosition.X, mousePosition.Y, 0, 0)
        };
        
        // The rectangle lives in the selection grid, separate from the content, so it is not
        // itself hit by the final test.
        SelectionGrid.Children.Add(_CurrentSelectionSpanItem);
    }
    
    /// <summary>
    /// Handles the visual resizing of the multi selection rectangle when the mouse gets moved.
    /// </summary>
    /// <param name="mousePosition">Current mouse position</param>
    /// <param name="selectionElement">Visual selection rectangle element</param>
    /// <param name="isOutOfBounds">Flag, if the mouse event is OUTSIDE the parent grid</param>
    private void HandleMouseMoveDuringMultiSelection(Point mousePosition, FrameworkElement selectionElement, bool isOutOfBounds = false)
    {
        // Without a recorded press point there is nothing to size, so the move is ignored.
        if (_MultiSelectionGridStartingPosition == null) return;
        
        Point clickPoint = _MultiSelectionGridStartingPosition.Value;

        // Ensure the selection rectangle stays within the grid's bounds (only needed, when mouse can go out of bounds)
        double newMousePositionX = Math.Max(mousePosition.X, 0);
        double newMousePositionY = Math.Max(mousePosition.Y, 0);

        // Calculate the width and height of the rectangle
        double width = Math.Abs(clickPoint.X - newMousePositionX);
        double height = Math.Abs(clickPoint.Y - newMousePositionY);

        // Determine the top-left corner of the rectangle
        double left = Math.Min(clickPoint.X, newMousePositionX);
        double top = Math.Min(clickPoint.Y, newMousePositionY);

        // Keep the current rectangle inside the grid border 
        if (width + left > ContentWidth) width = ContentWidth - left;
        if (height + top > ContentHeight) height = ContentHeight - top;
        
        // Update the rectangle's properties
        selectionElement.Width = width;
        selectionElement.Height = height;
        // The position is set through Margin because the border is aligned top-left inside the
        // selection grid.
        selectionElement.Margin = new Thickness(left, top, 0, 0);
    }
    
    /// <summary>
    /// Finishes the multi-selection grid and returns any found editor workspace items that were within bounds.
    /// </summary>
    /// <param name="mousePosition">Current mouse position</param>
    /// <returns>Returns a list of editor workspace items that were enclosed by the multi-selection grid</returns>
    private List<EditorWorkspaceItem> FinishMultiSelection(Point mousePosition)
    {
        // Without a recorded press point an empty list is returned and the selection is left
        // unchanged.
        if (_MultiSelectionGridStartingPosition == null) return new List<EditorWorkspaceItem>();

        Point clickPoint = _MultiSelectionGridStartingPosition.Value;
        // The rectangle is built from the release point and the press point in either order; Rect
        // normalizes them, so dragging up or left still yields a positive size.
        var rectangleGeometry = new RectangleGeometry(new Rect(mousePosition, clickPoint));
        var hitTestParameters = new GeometryHitTestParameters(rectangleGeometry);

        // Store all found objects that are in the selection rectangle
        List<EditorWorkspaceItem> selectedElements = [];

        // Set up a callback to gather all items that intersect the rectangle
        HitTestResultCallback callback = result => HitTestResultBehavior.Continue;
        // The filter, not the result callback, collects the items, because geometry hit testing
        // reports only visuals, while the filter sees each element and can prune whole subtrees.
        HitTestFilterCallback filter = element =>
        {
            // Collect visible, hit-testable workspace items and skip the others with their children
            if (element is EditorWorkspaceItem workspaceItem)
            {
                // A hidden or non-hit-testable item is skipped together with its children, so
                // nested items inside it are never collected either.
                if (!workspaceItem.IsHitTestVisible || workspaceItem.Visibility == Visibility.Collapsed) return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                selectedElements.Add(workspaceItem);
            }
            return HitTestFilterBehavior.Continue;
        };

        // Perform the hit test on the content grid
        VisualTreeHelper.HitTest(ContentGrid, filter, callback, hitTestParameters);
        // Annotation items are in a separate grid, so a second hit test with the same filter adds
        // them to the same list; an element is added once per pass that reaches it.
        VisualTreeHelper.HitTest(AnnotationGrid, filter, callback, hitTestParameters);
        
        // The previous selection is dropped before the new one is applied, so a drag replaces the
        // selection rather than extending it.
        ClearSelectedItems(false); // Doesn't remove EditorLines, so do not call UnselectEditorLines()
        
        if (selectedElements.Count > 0)
        {
            SelectItems(selectedElements);
            UpdateSelectionBorderDimensions();
        }

        // The drag rectangle is removed and its reference cleared, so the next mouse move no
        // longer resizes it.
        SelectionGrid.Children.Clear();
        _CurrentSelectionSpanItem = null;
        
        return selectedElements;
    }
    
    /// <summary>
    /// Detects relevant events when the multi-selection rectangle gets finished and selects all found items.
    /// </summary>
    /// <returns>Returns an awaitable task</returns>
    private async Task FinishMultiSelection()
    {
        Point currentPosition = Mouse.GetPosition(ContentGrid);
        bool clearSelectedItems = true; 
        List<EditorWorkspaceItem> itemsToKeepSelected = [];
        
        if (CurrentAction == CurrentEditorAction.OpenMultiSelectionGrid)
        {
            // Only a drag that actually started a multi-selection is evaluated; a plain click
            // release falls through with an empty list and clears the selection.
            List<EditorWorkspaceItem> selection = FinishMultiSelection(currentPosition);
            itemsToKeepSelected.AddRange(selection);
            FindAndUpdateFullLinesInSelection();
        }
        
        // A non-empty rectangle keeps its items selected while the action status is reset; an
        // empty one clears everything.
        if (itemsToKeepSelected.Count > 0) clearSelectedItems = false;

        await ResetActionStatus(clearSelectedItems, true, true, true);
    }

    /// <summary>
    /// Selects all visible and hit-testable elements of this workspace
    /// </summary>
    private void SelectAllItems()
    {
        var contentItems = ContentGrid.Children.OfType<EditorWorkspaceItem>().ToList();
        var annotationItems = AnnotationGrid.Children.OfType<EditorWorkspaceItem>().ToList();

        List<EditorWorkspaceItem> allItems = new ();
        allItems.AddRange(contentItems);
        allItems.AddRange(annotationItems);

        // The list is copied before the loop because items are removed from allItems while
        // iterating.
        foreach (EditorWorkspaceItem editorItem in allItems.ToList())
        {
            // Only items that are fully Visible and hit-testable stay in the list; Hidden and
            // Collapsed items are removed.
            if (editorItem.IsHitTestVisible && editorItem.Visibility == Visibility.Visible)
            {
                
            }
            else allItems.Remove(editorItem);
        }
        
        SelectItems(allItems);
    }
    
    /// <summary>
    /// Selects the given editor workspace items.
    /// </summary>
    /// <param name="workspaceItems">Workspace items to select</param>
    private void SelectItems(params EditorWorkspaceItem[] workspaceItems)
    {
        // The params overload forwards to the list overload, so the selection border is always
        // updated.
        SelectItems(workspaceItems.ToList());
    }

    /// <summary>
    /// Selects editor workspace items that are not selected yet.
    /// </summary>
    /// <param name="workspaceItems">List of workspace items to select</param>
    /// <param name="updateSelectionBorderDimensions">Flag, if the selection border dimensions get updated</param>
    private void SelectItems(List<EditorWorkspaceItem> workspaceItems, bool updateSelectionBorderDimensions = true)
    {
        foreach (EditorWorkspaceItem item in workspaceItems)
        {
            // Items already selected are skipped so their stored start position is not overwritten
            // and no duplicate key is added.
            if (_CurrentlySelectedItems.ContainsKey(item)) continue;
            
            item.SetStatus(EditorItemStatus.Selected);
            
            // Store the item, as well as its position as a point
            Thickness marginPosition = item.Margin;
            Point position = new Point(marginPosition.Left, marginPosition.Top);
            _CurrentlySelectedItems.Add(item, position);
            TraceMessage($"Selected item {item.ListName}, position: {position}");
        }
        
        // The count reflects all selected items, including those selected earlier, not only the
        // ones passed in.
        CurrentlySelectedItemCount = _CurrentlySelectedItems.Count;

        // With nothing selected the action and border are left as they were.
        if (CurrentlySelectedItemCount > 0)
        {
            CurrentAction = CurrentEditorAction.WaitingForSelectionAction;
            if (updateSelectionBorderDimensions) UpdateSelectionBorderDimensions();
            ShowSelectionBorder = true;
        }
        
        TraceCurrentSelection();
    }
    #endregion
}
