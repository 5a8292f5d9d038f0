/*
 * Partial class logic for the editor workspace: it clears selection, links two IO connectors by
 * clicking one and then the other, highlights the far end of each connection while a connector is
 * hovered, opens and closes settings flyouts, limits which editor actions may follow each other,
 * and does hit tests and item positioning. A first connector click stores the element and its
 * container and sets CurrentAction to WaitingForSecondInputSelection. The next click goes to
 * HandleSecondIOElementSelected, which either validates and adds a connection or, when the same
 * connector is clicked again, treats it as a double click. These methods share
 * _CurrentSelectedIOElement, _CurrentlySelectedIOElementContainer, CurrentAction, _SkipNextMouseUp
 * and FlyoutControl. ResetActionStatus is the common way back to the idle state.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Classes;
using SiMon_CommonControls.WPF.Business;
using SiMon_Common;
using SiMon_Common.DataStructures;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages;
using SiMon_Common.Messages.Async;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Information;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.Windows;
using TorleLor.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace TorleLor.Editor.Controls;

public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    #region Helpers
    /// <summary>
    /// Every selected item is set back to Idle before the dictionary is emptied, so no item keeps a
    /// selected look. CurrentAction is reset only when resetStatus is true, which lets callers in
    /// the middle of an action keep it.
    /// </summary>
    void ClearSelectedItems(bool resetStatus = false)
    {
        foreach (var item in _CurrentlySelectedItems.Select(x => x.Key))
            item.SetStatus(EditorItemStatus.Idle);

        _CurrentlySelectedItems.Clear();
        // This mirrors the count into the bindable property; after Clear it is always 0.
        CurrentlySelectedItemCount = _CurrentlySelectedItems.Count;
        _FullItemLinesInSelection.Clear();
        ShowSelectionBorder = false;
        ShowSnappingPreview = false;

        if (resetStatus)
            ResetEditorAction();
    }

    /// <summary>
    /// The selection's top-left comes from the border's Margin, because items are placed by Margin
    /// Left/Top, as in UpdateItemPosition.
    /// </summary>
    Point GetSelectionCoordinates()
    {
        var margin = _CurrentlySelectedItemsBorder.Margin;
        return new Point(margin.Left, margin.Top);
    }
    #endregion

    #region Additional Events / Event Handler
    /// <summary>
    /// On hover, finds each connection touching this connector and highlights the element at its
    /// other end. The highlighted elements are kept in _CurrentlyHighlightedIOElements so a later
    /// leave or enter can switch them off.
    /// </summary>
    void IOElementHolder_IOElementMouseEnter(object sender, IOElementEventArgs e)
    {
        var ioElementParent = sender as IIOElementContainer;

        if (ioElementParent == null)
            return;

        var ioElement = e.IOElement;

        if (ioElement == null)
            return;

        // Old highlights are removed first, so when the mouse moves straight from one connector to
        // another, only the new connector's counterparts stay lit.
        RemoveIOHighlighting(ioElementParent, ioElement);

        var matchingConnections = GetConnectionsIfExist(ioElement);

        if (matchingConnections.Count == 0)
            return;

        var highlightedItems = new List<IOElement>();
        foreach (var connectionTuple in matchingConnections)
        {
            var connection = connectionTuple.Item1;
            IOElement inputIO = null;
            // Whichever side of the connection is not the hovered element gets highlighted, so
            // inputIO may hold an output. For example, an output wired to two inputs highlights
            // both inputs. A connection where the other side is null is skipped.
            if (connection.Input == ioElement)
            {
                inputIO = connection.Output;
            }
            else if (connection.Output == ioElement)
            {
                inputIO = connection.Input;
            }

            if (inputIO == null)
                continue;

            inputIO.CurrentlyHighlighted = true;
            highlightedItems.Add(inputIO);
        }
        _CurrentlyHighlightedIOElements.AddRange(highlightedItems);
    }

    void IOElementHolder_IOElementMouseLeave(object sender, IOElementEventArgs e)
    {
        var ioElementParent = sender as IIOElementContainer;

        if (ioElementParent == null)
            return;

        var ioElement = e.IOElement;

        if (ioElement == null)
            return;

        RemoveIOHighlighting(ioElementParent, ioElement);
    }

    /// <summary>
    /// Does nothing if either argument is null. Otherwise it switches off every tracked highlighted
    /// element and empties the list.
    /// </summary>
    void RemoveIOHighlighting(IIOElementContainer ioElementParent, IIOElement ioElement)
    {
        if (ioElementParent == null)
            return;

        if (ioElement == null)
            return;

        foreach (var highlightedIOItem in _CurrentlyHighlightedIOElements)
        {
            highlightedIOItem.CurrentlyHighlighted = false;
        }
        _CurrentlyHighlightedIOElements.Clear();
    }

    /// <summary>
    /// This is an async void event handler, and it ignores clicks in Debug and RunAsMacro modes. On
    /// a first click, ResetActionStatus clears any earlier selection, line and flyouts. The clicked
    /// element is then marked selected, and it and its container are stored for the second click.
    /// </summary>
    async void IOElementHolder_IOElementSelected(object sender, IOElementEventArgs e)
    {
        if (sender is not IIOElementContainer ioElementParent || CurrentMode == CurrentEditorMode.Debug || CurrentMode == CurrentEditorMode.RunAsMacro) return;

        var ioElement = e.IOElement;

        SendIOClickedTraceActivity(ioElement);

        //If we are currently connecting, try to make the connection
        if (CurrentAction == CurrentEditorAction.WaitingForSecondInputSelection)
        {
            await HandleSecondIOElementSelected(ioElementParent, ioElement);
        }
        else
        {
            await ResetActionStatus();
            ioElement.CurrentlySelected = true;
            _CurrentSelectedIOElement = ioElement;
            _CurrentlySelectedIOElementContainer = ioElementParent;
            CurrentAction = CurrentEditorAction.WaitingForSecondInputSelection;
            SendEditorMessage(true, EditorMessageType.WaitForSecondIO);
            // Sets _SkipNextMouseUp so the mouse-up that belongs to this click is not handled as a
            // separate action.
            SkipNextMouseUp();
        }
    }

    /// <summary>
    /// Clicking a connector of the same container is either a double click on the stored connector,
    /// which opens its settings, or an error that sets the action to None. Two connectors of the
    /// same IOElementType give an error but keep the waiting state, so the user can pick another
    /// connector.
    /// </summary>
    async Task HandleSecondIOElementSelected(IIOElementContainer ioElementParent, IIOElement ioElement)
    {
        if (Equals(_CurrentlySelectedIOElementContainer, ioElementParent))
        {
            var doubleClickHandled = await HandleConnectorDoubleClick(ioElementParent, ioElement);

            if (doubleClickHandled)
                return;

            SendErrorActivity("Cannot connect inputs/outputs from the same function");
            CurrentAction = CurrentEditorAction.None;
            return;
        }

        if (Equals(_CurrentSelectedIOElement?.IOElementType, ioElement.IOElementType))
        {
            SendErrorActivity("Cannot connect same type of connectors");
            return;
        }

        var addConnectionResult = await TryAddConnection(_CurrentSelectedIOElement, ioElement);

        // Any result other than IsT0 returns without a reset, so the editor stays waiting for a
        // second connector.
        if (!addConnectionResult.IsT0)
            return;

        UpdateLines();

        var ctrlPressed = HotkeyHelper.CtrlPressed();

        // With Ctrl held, the first connector stays selected and the action stays
        // WaitingForSecondInputSelection, so one connector can be wired to several others in a
        // row.
        if (!ctrlPressed)
        {
            if (_CurrentSelectedIOElement != null) _CurrentSelectedIOElement.CurrentlySelected = false;
            ioElement.CurrentlySelected = false;

            await ResetActionStatus();
        }

        SkipNextMouseUp();

        await Task.CompletedTask;
    }

    /// <summary>
    /// A double click means the same element as the stored first selection was clicked again.
    /// Settings open only when the container is an IMacroEditorItem. The flyout flag is false so
    /// the flyout just opened is not closed again. The other three flags are true, so CurrentAction
    /// still becomes None.
    /// </summary>
    async Task<bool> HandleConnectorDoubleClick(IIOElementContainer ioElementParent, IIOElement ioElement)
    {
        if (!Equals(_CurrentSelectedIOElement, ioElement))
            return false;

        Trace.TraceInformation("The same input connector has been double clicked");

        if (ioElementParent is IMacroEditorItem)
        {
            await ShowItemSettingsInFlyout(ioElement);
        }

        await ResetActionStatus(true, true, true, false);
        SkipNextMouseUp();

        return true;
    }
    #endregion

    #region Messages - Async
    /// <summary>
    /// The dialog text counts the entries in _CurrentlySelectedItems. Only the Result of the dialog
    /// service's response is returned.
    /// </summary>
    async Task<YesNoCancelDialogResult> AskUserForItemDeletionConfirmation()
    {
        //Ask user for deleting confirmation
        var itemCount = _CurrentlySelectedItems.Count;
        var title = "Are you sure?";
        var message = $"{itemCount} items and their connections will be deleted. Do you want to continue?";
        var messageIdentifier = "HideConfirmationWhenDeleting"; //This needs to be unique
        var result = await DialogService.SendYesNoCancelRequest(title, message, messageIdentifier);
        return result.Result;
    }

    /// <summary>
    /// Builds a fixed message with no item count. It goes through the same DialogService request as
    /// the item deletion prompt, with the same identifier.
    /// </summary>
    async Task<YesNoCancelDialogResult> AskUserForAllConnectionDeletionConfirmation()
    {
        //Ask user for deleting confirmation
        var title = "Are you sure?";
        var message = $"This action will remove all connected lines for each item. Do you want to continue?";
        var messageIdentifier = "HideConfirmationWhenDeleting"; //This needs to be unique
        var result = await DialogService.SendYesNoCancelRequest(title, message, messageIdentifier);
        return result.Result;
    }
    #endregion

    #region Flyout Handler
    /// <summary>
    /// In RunAsMacro mode no settings open. Instead, MacroItemDoubleClicked is raised with the
    /// GeneratedSName of an ImageMacroItem or MacroItem. In other modes, an item already shown in
    /// the current flyout is left as it is.
    /// </summary>
    async Task ShowItemSettingsInFlyout(IEditorItem item)
    {
        if (CurrentMode == CurrentEditorMode.RunAsMacro)
        {
            if (item is ImageMacroItem imageMacroItem)
                RaiseMacroItemDoubleClicked(imageMacroItem.GeneratedSName);
            else if (item is MacroItem macroItem)
                RaiseMacroItemDoubleClicked(macroItem.GeneratedSName);

            return;
        }

        var oldFlyoutControl = FlyoutControl;
        if (oldFlyoutControl != null && oldFlyoutControl.IsItemCurrentlyDisplayed(item))
        {
            //Nothing to do here
            return;
        }

        // After this call, ClearItemFlyout has replaced FlyoutControl with a blank
        // EditorItemSettingsBase. That blank control is what stays in place when the item is a
        // macro item or an unmatched type.
        await ClearOpenFlyouts();

        if (item is DataKonfigItem dkItem)
        {
            FlyoutControl = new DataKonfigItemSettings(SiMonCache, EditorItemCacheManager, DialogService, dkItem);
            ShowItemFlyout = true;
            SendActivity($"Settings opened for DataKonfig Item: {dkItem.ListName}");
        }
        else if (item is IMacroEditorItem macroItem)
        {
            // Macro items get no flyout here. Their configuration is requested through a messenger
            // message that carries the cache manager, cast to its concrete type.
            ControlMessenger.Send(new OpenModelConfigurationMessage((EditorItemCacheManager)EditorItemCacheManager, macroItem));
            SendActivity($"Settings dialog opened for macro item: {macroItem.DisplayName}");
        }
        else if (item is IOElement ioItem)
        {
            FlyoutControl = new IOElementItemSettings(EditorItemCacheManager, DialogService, ioItem);
            ShowItemFlyout = true;

            if (ioItem is CustomInputElement or InputElement)
                SendActivity($"Settings opened for input element: {ioItem.Name}");

            else if (ioItem is CustomOutputElement or OutputElement)
                SendActivity($"Settings opened for ouput element: {ioItem.Name}");
            else
                SendActivity($"Settings opened for IO element: {ioItem.Name}");
        }
        else if (item is TextAnnotationItem textAnnotationItem)
        {
            FlyoutControl = new TextAnnotationItemSettings(EditorItemCacheManager, DialogService, textAnnotationItem);
            ShowItemFlyout = true;
            SendActivity($"Settings opened for text annotation item");
        }

        // FlyoutControl is a new settings control or the blank base left by ClearOpenFlyouts.
        // Handlers are attached to whichever one it is.
        if (FlyoutControl is { } flyoutControl)
        {
            AddFlyoutHandler(flyoutControl);
        }
    }

    /// <summary>
    /// Must be paired with RemoveFlyoutHandler on the same instance. ClearItemFlyout detaches
    /// before replacing the control, so an old control no longer reaches these handlers.
    /// </summary>
    void AddFlyoutHandler(EditorItemSettingsBase flyoutControl)
    {
        flyoutControl.ItemSaved += Flyout_ItemSavedHandler;
        flyoutControl.ToastMessage += Flyout_ToastMessageHandler;
        flyoutControl.CloseRequest += Flyout_CloseRequestHandler;
    }

    void RemoveFlyoutHandler(EditorItemSettingsBase flyoutControl)
    {
        flyoutControl.ItemSaved -= Flyout_ItemSavedHandler;
        flyoutControl.ToastMessage -= Flyout_ToastMessageHandler;
        flyoutControl.CloseRequest -= Flyout_CloseRequestHandler;
    }

    /// <summary>
    /// When an IO element is saved with MetaValueInputType now FixValue, every connection touching
    /// it is removed; Item2 of each tuple is what RemoveConnections takes. A saved Position on an
    /// element whose parent is a MacroItem reorders the parent's IOs.
    /// </summary>
    void Flyout_ItemSavedHandler(object sender, SettingsFlyoutSaveEventArgs e)
    {
        if (sender is not EditorItemSettingsBase)
            return;

        if (e.SavedItem is IOElement ioElement)
        {
            if (e.SavedProperties.Contains(nameof(ioElement.MetaValueInputType)) && ioElement.MetaValueInputType == MetaValueInputType.FixValue)
            {
                var connections = GetConnectionsIfExist(ioElement);

                if (connections.Count > 0)
                    RemoveConnections(connections.ConvertAll(x => x.Item2));
            }

            if (e.SavedProperties.Contains(nameof(ioElement.Position)) && ioElement.IOParent is MacroItem parent)
            {
                var reorderCommand = parent.ReorderIOsCommand;

                if (reorderCommand.CanExecute(null))
                    reorderCommand.Execute(null);

                // Layout is updated before the lines, so the lines are drawn from the connectors'
                // new positions after reordering.
                UpdateLayout();
                UpdateLines();
            }
        }

        // Shown after any save from a settings control, whatever item type it was.
        ShowToast("Item settings have been saved");
    }

    void Flyout_ToastMessageHandler(object sender, string message)
    {
        if (sender is not EditorItemSettingsBase)
            return;

        ShowToast(message);
    }

    /// <summary>
    /// This async void handler closes only the item flyout; the search and workspace flyouts stay
    /// open.
    /// </summary>
    async void Flyout_CloseRequestHandler(object sender, EventArgs e)
    {
        await ClearItemFlyout();
    }
    #endregion

    #region EditorAction Helper
    /// <summary>
    /// Allowed transitions: staying in the same action is always allowed, and any action may follow
    /// None. Each listed action allows only the targets named. For example, from
    /// MovingItemsByDragging to Panning the result is false, and an action not listed always gives
    /// false.
    /// </summary>
    bool IsActionChangePossible(CurrentEditorAction nextAction)
    {
        var currentAction = CurrentAction;

        if (currentAction == nextAction)
            return true;

        return currentAction switch
        {
            CurrentEditorAction.None => true,
            CurrentEditorAction.PrepareForObjectPlacementOnLeftClick => nextAction == CurrentEditorAction.None
                                                                     || nextAction == CurrentEditorAction.Panning,
            CurrentEditorAction.WaitingForSecondInputSelection => nextAction == CurrentEditorAction.None,
            CurrentEditorAction.MovingItemsByDragging => nextAction == CurrentEditorAction.None,
            CurrentEditorAction.WorkspaceIsTranslatingOnRightMouseClick => nextAction == CurrentEditorAction.None
                                                                        || nextAction == CurrentEditorAction.Panning,
            CurrentEditorAction.Panning => nextAction == CurrentEditorAction.None
                                                       || nextAction == CurrentEditorAction.PrepareForObjectPlacementOnLeftClick
                                                       || nextAction == CurrentEditorAction.WaitingForSecondInputSelection
                                                       || nextAction == CurrentEditorAction.WorkspaceIsTranslatingOnRightMouseClick,
            _ => false,
        };
    }
    #endregion

    #region MouseUp Workaround - Flyout
    void SkipNextMouseUp()
    {
        _SkipNextMouseUp = true;
    }
    #endregion

    #region Action Status
    /// <summary>
    /// Each flag clears one part. CurrentAction goes back to None only when items, IO selection and
    /// line are all cleared, so a partial reset keeps the running action. The editor message is
    /// cleared on every call.
    /// </summary>
    async Task ResetActionStatus(bool clearSelectedItems = true, bool clearIOSelection = true, bool clearSelectedLine = true, bool clearFlyout = true)
    {
        if (clearSelectedItems) ClearSelectedItems();

        if (clearIOSelection) ClearIOSelection();
        if (clearSelectedLine) ClearSelectedLine();
        if (clearFlyout) await ClearOpenFlyouts();

        if (clearSelectedItems && clearIOSelection && clearSelectedLine)
        {
            ResetEditorAction();
        }

        SendEditorMessage(false);
    }

    void ResetEditorAction()
    {
        CurrentAction = CurrentEditorAction.None;
    }

    /// <summary>
    /// The container reference is dropped, and the stored element is visibly deselected only when
    /// it is an IOElement.
    /// </summary>
    void ClearIOSelection()
    {
        _CurrentlySelectedIOElementContainer = null;

        if (_CurrentSelectedIOElement is IOElement ioElement)
        {
            ioElement.CurrentlySelected = false;
        }

        _CurrentSelectedIOElement = null;
    }

    void ClearSelectedLine()
    {
        //Also deselect the current selected Line
        if (_SelectedLine != null)
        {
            _SelectedLine.SetStatus(EditorItemStatus.Idle);
            _SelectedLine = null;
        }
    }
    #endregion

    #region Flyout Show / Clear
    /// <summary>
    /// Closes the item, workspace settings and search flyouts in that order. The workspace step
    /// always awaits 50 ms, so this takes at least that long even when nothing is open.
    /// </summary>
    async Task ClearOpenFlyouts()
    {
        await ClearItemFlyout();
        await ClearWorkspaceSettingsFlyout();
        await ClearSearchFlyout();
    }

    /// <summary>
    /// Does nothing when the search flyout is already shown or the editor runs as a macro.
    /// Otherwise the task completes 50 ms after the flag is set.
    /// </summary>
    public async Task OpenSearchFlyout()
    {
        if (ShowSearchFlyout || CurrentMode == CurrentEditorMode.RunAsMacro) return;
        ShowSearchFlyout = true;
        await Task.Delay(50);
    }

    async Task ClearSearchFlyout()
    {
        if (!ShowSearchFlyout) return;
        ShowSearchFlyout = false;
        await Task.Delay(50);
    }

    /// <summary>
    /// The 50 ms wait happens only if the flyout was visible. The clean-up, handler removal and
    /// replacement always run, so FlyoutControl never keeps pointing at a closed control.
    /// </summary>
    async Task ClearItemFlyout()
    {
        if (ShowItemFlyout)
        {
            ShowItemFlyout = false;
            await Task.Delay(50);
        }

        (FlyoutControl as ICleanUp)?.CleanUp();
        RemoveFlyoutHandler(FlyoutControl);
        FlyoutControl = new EditorItemSettingsBase();
    }

    async Task OpenWorkspaceSettingsFlyout()
    {
        if (ShowWorkspaceSettingsFlyout || CurrentMode == CurrentEditorMode.RunAsMacro) return;
        ShowWorkspaceSettingsFlyout = true;
        await Task.Delay(50);
    }

    /// <summary>
    /// CloseSettingsFlyout is sent and the 50 ms wait runs even when the flag was already false.
    /// </summary>
    async Task ClearWorkspaceSettingsFlyout()
    {
        if (ShowWorkspaceSettingsFlyout)
        {
            ShowWorkspaceSettingsFlyout = false;
        }

        ControlMessenger.CloseSettingsFlyout();
        await Task.Delay(50);
    }
    #endregion

    #region UI Helpers
    /// <summary>
    /// Gives a connector's point in ContentGrid coordinates: the element's origin is transformed
    /// into the grid, then the connector offset is added. For example, an origin at (100,40) with
    /// offset (8,12) gives (108,52).
    /// </summary>
    Point GetRelativePosition(IOElement io)
    {
        return GetRelativePosition(io, io.GetIOConnectorPoint());
    }

    Point GetRelativePosition(Visual visual, Point offset = default)
    {
        // TransformToAncestor throws if ContentGrid is not an ancestor of the visual.
        var source = visual.TransformToAncestor(ContentGrid).Transform(new Point(0, 0));
        return AddOffsetToPoint(source, offset);
    }

    static Point AddOffsetToPoint(Point source, Point offset)
    {
        return new Point(source.X + offset.X, source.Y + offset.Y);
    }

    #endregion

    #region Hitbox checks
    bool IsMouseOverSelectionBorder(Point currentMousePosition)
    {
        // Counts any input element at the point inside the selection border container as a hit.
        var hitTestResult = SelectionBorderContainer.InputHitTest(currentMousePosition);
        return hitTestResult != null;
    }

    bool IsMouseOverEditorItem(Point currentMousePosition)
    {
        // Checks the selection border container first and falls back to the content grid. A Grid
        // tagged "Container" is treated as background, not as an item.
        var inputElement = SelectionBorderContainer.InputHitTest(currentMousePosition) ?? ContentGrid.InputHitTest(currentMousePosition);

        if (inputElement is Grid { Tag: string gridTag } && string.Equals("Container", gridTag))
            return false;

        return inputElement != null;
    }

    /// <summary>
    /// Returns the first line that IsHitByPoint accepts. When lines overlap, the enumeration order
    /// of Key2s decides which one is reported.
    /// </summary>
    bool IsMouseOverLine(Point currentMousePosition, out EditorLine hoveredLine)
    {
        foreach (var line in _LineDictionary.Key2s)
        {
            if (line.IsHitByPoint(currentMousePosition))
            {
                hoveredLine = line;
                return true;
            }
        }

        hoveredLine = null;
        return false;
    }
    #endregion

    #region UI Item Helper
    /// <summary>
    /// The Rect is built from the Margin's top-left and the actual size, so its width and height
    /// are 0 before the item has had a layout pass.
    /// </summary>
    public static System.Windows.Rect GetRect(EditorWorkspaceItem item)
    {
        var margin = item.Margin;
        double x = margin.Left;
        double y = margin.Top;
        double width = item.ActualWidth;
        double height = item.ActualHeight;
        return new System.Windows.Rect(x, y, width, height);
    }

    /// <summary>
    /// Centering example: a mouse at (200,150) with an 80x40 item gives (160,130). Snapping is
    /// skipped when EnableSnapping is off, Shift is held, or the argument is false. The returned
    /// point is the final top-left written to Margin.
    /// </summary>
    Point UpdateItemPosition(EditorItemBase item, Point position, bool centerItemAroundMouse = true, bool enableSnapping = true)
    {
        double newPositionX;
        double newPositionY;

        if (centerItemAroundMouse)
        {
            newPositionX = position.X - item.ActualWidth / 2;
            newPositionY = position.Y - item.ActualHeight / 2;
        }
        else
        {
            newPositionX = position.X;
            newPositionY = position.Y;
        }

        //Disable snapping, if shift is pressed
        var shiftPressed = HotkeyHelper.ShiftPressed();

        if (EnableSnapping && !shiftPressed && enableSnapping)
        {
            //Do a rounding on the position
            Point newPositionRounded = GetSnappingPoint(new Point(newPositionX, newPositionY));
            newPositionX = newPositionRounded.X;
            newPositionY = newPositionRounded.Y;
        }

        item.Margin = new Thickness(newPositionX, newPositionY, 0, 0);

        return new Point(newPositionX, newPositionY);
    }

    bool CheckIfPositionIsWithinContentGrid(Point position)
    {
        var width = ContentGrid.ActualWidth;
        var height = ContentGrid.ActualHeight;

        // The lower bounds are strict, so a point at X or Y equal to 0 counts as outside, while
        // the right and bottom edges count as inside.
        return position.X > 0 && position.X <= width && position.Y > 0 && position.Y <= height;
    }

    void PushItemToTop(EditorItemBase item, bool storeDataAfterwards = false)
    {
        if (item == null)
            return;

        // Removing and re-adding the item moves it to the end of Children. Among children with
        // equal ZIndex, WPF draws later ones on top. A null item is ignored.
        ContentGrid.Children.Remove(item);
        ContentGrid.Children.Add(item);
    }
    #endregion

    #region Additional Events

    public event EditorMessageEventHandler EditorMessage;
    /// <summary>
    /// SetMessage true with a type asks listeners to show that message. false with a null type
    /// clears it, as ResetActionStatus does.
    /// </summary>
    void SendEditorMessage(bool setMessage, EditorMessageType? messageType = null) => EditorMessage?.Invoke(this, new EditorMessageEventArgs { SetMessage = setMessage, MessageType = messageType });

    public event MacroItemEventHandler MacroItemDoubleClicked;
    /// <summary>
    /// Passes the macro item identifier string straight to subscribers. Nothing happens when there
    /// are none.
    /// </summary>
    public void RaiseMacroItemDoubleClicked(string macroItemIdentifier) => MacroItemDoubleClicked?.Invoke(macroItemIdentifier);
    #endregion
}
