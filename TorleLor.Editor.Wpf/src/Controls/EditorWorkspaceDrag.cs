/*
 * Moves selected workspace items during mouse drags, keyboard nudges and programmatic moves, and
 * keeps their lines, selection border and cached positions in step. While dragging, a handler for
 * the current dimension mode blocks or clamps the offset, then DragSelectedItems shifts each
 * item's margin, the segments of lines stored in _FullItemLinesInSelection and the selection
 * border by the same amount. When the drag completes, Draggable_DragCompleted can snap everything
 * to the placement preview, then writes final positions to the cache and to
 * _CurrentlySelectedItems and reroutes lines. _CurrentlySelectedItems maps each selected item to
 * its latest top-left position. Raster helpers floor positions to grid cells.
 */
using SiMon_Classes;
using SiMon_Common.Models;
using SiMon_CommonControls.WPF.Business;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Pathfinding;
using TorleLor.Editor.Services;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorleLor.Editor.Controls
{
    public partial class EditorWorkspace
    {
        /// <summary>
        /// Moves the selection only if its bounding rectangle stays inside the workspace on each
        /// side it moves toward. The out-of-scope flags already include the offset, so a side
        /// blocks only when the offset points at it. With rect.X 5 and horizontalOffset -8, 5 - 8
        /// &lt; 0 and the offset is negative, so the whole step is dropped rather than clamped. A
        /// selection already past the left edge can still move right.
        /// </summary>
        private void HandleDragForFixedWorkspaceDimensions(double horizontalOffset, double verticalOffset)
        {
            var currentlySelectedItems = GetSelectedItems();
            var (rect, _, _) = GetRectangleContainingItems(currentlySelectedItems);

            var outOfScopeInfo = CheckIfRectangleIsOutOfScope(rect, horizontalOffset, verticalOffset);
            var outOfScopeLeft = outOfScopeInfo.Left;
            var outOfScopeTop = outOfScopeInfo.Top;
            var outOfScopeRight = outOfScopeInfo.Right;
            var outOfScopeBottom = outOfScopeInfo.Bottom;

            if (outOfScopeLeft || outOfScopeTop)
            {
                Trace.TraceInformation($"Fixed dimension drag: out of scope " +
                    $"{(outOfScopeLeft ? "horizontally (left)" : "")}" +
                    $"{(outOfScopeLeft && outOfScopeTop ? " and " : "")}" +
                    $"{(outOfScopeTop ? "vertically (top)" : "")}");
            }

            if (outOfScopeRight || outOfScopeBottom)
            {
                Trace.TraceInformation($"Fixed dimension drag: out of scope " +
                    $"{(outOfScopeRight ? "horizontally (right)" : "")}" +
                    $"{(outOfScopeRight && outOfScopeBottom ? " and " : "")}" +
                    $"{(outOfScopeBottom ? "vertically (bottom)" : "")}");
            }

            // block dragging when an item would go outside the workspace
            if (outOfScopeLeft && horizontalOffset < 0 || outOfScopeRight && horizontalOffset > 0
                || outOfScopeTop && verticalOffset < 0 || outOfScopeBottom && verticalOffset > 0)
            {
                return;
            }

            // Layout is refreshed after the items move and before UpdateLines, so the lines are
            // computed from the new margins.
            DragSelectedItems(horizontalOffset, verticalOffset);
            UpdateLayout();

            UpdateLines();

            ExpandContent();
        }

        /// <summary>
        /// Reports, for each side, whether rect shifted by the offsets would leave the area from 0
        /// to WorkspaceWidth and 0 to WorkspaceHeight. The default offsets check the rectangle
        /// where it stands. Dynamic and DynamicDinA4 modes report no side out of scope. Example: X
        /// 90, Width 20, WorkspaceWidth 100 and offset 0 give 110 &gt; 100, so Right is true.
        /// </summary>
        private OutOfScopeInfo CheckIfRectangleIsOutOfScope(Rect rect,
            double horizontalOffset = 0, double verticalOffset = 0)
        {
            if (WorkspaceDimensionMode is WorkspaceDimensionMode.Dynamic
                or WorkspaceDimensionMode.DynamicDinA4)
                return new OutOfScopeInfo(false, false, false, false);

            var outOfScopeLeft = rect.X + horizontalOffset < 0;
            var outOfScopeTop = rect.Y + verticalOffset < 0;
            var outOfScopeRight = rect.X + rect.Width + horizontalOffset > WorkspaceWidth;
            var outOfScopeBottom = rect.Y + rect.Height + verticalOffset > WorkspaceHeight;

            return new OutOfScopeInfo(
                outOfScopeLeft,
                outOfScopeTop,
                outOfScopeRight,
                outOfScopeBottom);
        }

        /// <summary>
        /// Clamps the offset so the selection border cannot pass the left or top edge, then moves
        /// the selection and recomputes the lines on every step.
        /// </summary>
        private void HandleDragForDynamicWorkspaceDimensions(double horizontalOffset, double verticalOffset)
        {
            FixOffsetsLimitSelectionToBorders(ref horizontalOffset, ref verticalOffset);

            DragSelectedItems(horizontalOffset, verticalOffset);
            UpdateLayout();

            UpdateLines();

            ExpandContent();
        }

        /// <summary>
        /// Same steps as the dynamic handler, but lines are recomputed during the drag only in
        /// PathMode.Rerouting. Otherwise they wait for UpdateLinesAfterDragging when the drag
        /// completes.
        /// </summary>
        private void HandleDragForDynamicDinA4WorkspaceDimensions(double horizontalOffset, double verticalOffset)
        {
            FixOffsetsLimitSelectionToBorders(ref horizontalOffset, ref verticalOffset);

            DragSelectedItems(horizontalOffset, verticalOffset);
            UpdateLayout();

            if (PathMode == PathMode.Rerouting)
            {
                UpdateLines();
            }

            ExpandContent();
        }

        /// <summary>
        /// Adjusts the offsets in place so the selection border's left and top margins stay at or
        /// above 0. Example: left margin 4 and horizontalOffset -10 give -4, which lands exactly on
        /// 0. Positive offsets are left unchanged.
        /// </summary>
        private void FixOffsetsLimitSelectionToBorders(ref double horizontalOffset, ref double verticalOffset)
        {
            var height = _CurrentlySelectedItemsBorder.Height;
            var width = _CurrentlySelectedItemsBorder.Width;
            var leftMargin = _CurrentlySelectedItemsBorder.Margin.Left;
            var topMargin = _CurrentlySelectedItemsBorder.Margin.Top;

            if (leftMargin + horizontalOffset < 0)
            {
                horizontalOffset = -leftMargin;
            }

            if (topMargin + verticalOffset < 0)
            {
                verticalOffset = -topMargin;
            }
        }

        /// <summary>
        /// Finishes a drag in selecting mode. A drag with no movement only resets CurrentAction.
        /// With snapping on and Shift not held, every selected item shifts by the gap between the
        /// placement preview and the selection border: preview (40,60) and border (37,58) give
        /// (3,2). The offset kept for tracking is instead measured from the drag's start corner, so
        /// a start of (10,20) gives (30,40). Without snapping, the event's total change is tracked.
        /// </summary>
        private void Draggable_DragCompleted(object sender, DraggingCompletedEventArgs e)
        {
            if(CurrentMode != CurrentEditorMode.Selecting) return;
            if (sender is not EditorWorkspaceItem workspaceItem) return;

            if (!_AtLeastOneDraggingMovement)
            {
                CurrentAction = CurrentEditorAction.None;
                return;
            }

            var _DraggingStartPoint = this._DraggingStartPoint;
            var _DraggingElementTopLeftCornerStartPoint = this._DraggingElementTopLeftCornerStartPoint;
            var selectedItems = GetSelectedItems();

            double horizontalOffset = 0;
            double verticalOffset = 0;
            double offsetHorizontalToPreviousPosition = 0;
            double offsetVerticalToPreviousPosition = 0;

            var shiftPressed = HotkeyHelper.ShiftPressed();

            if (_DraggingElementTopLeftCornerStartPoint is Point startPoint && EnableSnapping && !shiftPressed)
            {
                // Move all selected items to the position of the placementpreviewborder
                var (targetX, targetY) = _CurrentPlacementPreviewBorder.Margin;
                var (startX, startY) = _CurrentlySelectedItemsBorder.Margin;

                offsetHorizontalToPreviousPosition = targetX - startX;
                offsetVerticalToPreviousPosition = targetY - startY;

                horizontalOffset = targetX - startPoint.X;
                verticalOffset = targetY - startPoint.Y;

                foreach (var itemInSelection in selectedItems)
                {
                    var m = itemInSelection.Margin;
                    itemInSelection.Margin = new Thickness(
                        m.Left + offsetHorizontalToPreviousPosition,
                        m.Top + offsetVerticalToPreviousPosition, 0, 0);
                }

                // The selection border is resized around the snapped items, and layout is
                // refreshed before positions are read back below.
                UpdateSelectionBorderDimensions();
                UpdateLayout();
            }
            else
            {
                horizontalOffset = e.HorizontalChange;
                verticalOffset = e.VerticalChange;
            }
            // Whichever branch ran, each item's final margin becomes its cached position and its
            // stored selection position.
            foreach (var itemInSelection in selectedItems)
            {
                var m = itemInSelection.Margin;
                var newPosition = new Point(m.Left, m.Top);
                EditorItemCacheManager.UpdateItemPosition(itemInSelection, newPosition);
                _CurrentlySelectedItems[itemInSelection] = newPosition;
                TraceMessage($"Updated final position of {itemInSelection.ListName} to {newPosition}", priority: MessagePriority.Information);
            }

            // Segments of lines inside the selection receive only the snap correction, because
            // DragLineSegments already applied the drag movement step by step. With snapping off,
            // this correction is (0,0).
            foreach (var selectedItem in _FullItemLinesInSelection.OfType<ISegmentedLine>())
            {
                selectedItem.AddOffsetToSegmentPoints(offsetHorizontalToPreviousPosition, offsetVerticalToPreviousPosition);
            }

            UpdateLinesAfterDragging(selectedItems);

            ExpandContent();
            CurrentAction = CurrentEditorAction.None;

            // The start point is cleared before tracking, and the tracked vector is the whole
            // movement since the drag began.
            this._DraggingStartPoint = null;
            Vector2D positionChange = new(horizontalOffset, verticalOffset);
            TrackItemMovement(selectedItems, positionChange);
        }

        /// <summary>
        /// Moves the given items by the given movement vector.
        /// </summary>
        public async Task MoveItems(IEnumerable<IEditorWorkspaceItem> items, Vector2D movementVector, MoveEditorItemsArgs args)
        {
            // Moves each item at once by the vector and writes its new position to the cache. The
            // position goes to _CurrentlySelectedItems only for items already in it. Segments of
            // lines joining two moved items shift by the same vector. Then the flags in args
            // decide, in this order, whether lines are rerouted, content is expanded, action
            // status is reset and movement is tracked.
            var itemsToMove = items.OfType<EditorWorkspaceItem>().ToList();
            var expandContent = args.ExpandContent;
            var updateLines = args.UpdateLines;
            var updateActiveSimonItems = args.TrackActivity;
            var resetActionStatus = args.ResetActionStatus;
            var token = CancellationToken.None;

            foreach (var item in itemsToMove)
            {
                var updatedPosition = DragItem(item, movementVector.X, movementVector.Y);
                EditorItemCacheManager.UpdateItemPosition(item, updatedPosition);
                if (_CurrentlySelectedItems.ContainsKey(item))
                    _CurrentlySelectedItems[item] = updatedPosition;

                TraceMessage($"Updated final position of {item.ListName} to {updatedPosition}", priority: MessagePriority.Information);
            }

            UpdateLayout();

            // Only lines whose connection is reached from two of the moved items are returned, so
            // lines to items that were not moved keep their segments and are left to rerouting.
            var linesBetweenItems = FindFullLinesForItems(itemsToMove);

            foreach (var selectedItem in linesBetweenItems.OfType<ISegmentedLine>())
            {
                selectedItem.AddOffsetToSegmentPoints(movementVector.X, movementVector.Y);
            }

            if (updateLines)
                UpdateLinesAfterDragging(itemsToMove);

            if (expandContent)
                ExpandContent();

            if (resetActionStatus)
                await ResetActionStatus(true, true, true, true);

            if (updateActiveSimonItems)
                TrackItemMovement(itemsToMove, movementVector);

        }

        /// <summary>
        /// Makes every line of the given items visible and refreshes the search grid when path
        /// finding is active. It then reroutes only those lines, so the grid reflects current
        /// positions before routing runs.
        /// </summary>
        private void UpdateLinesAfterDragging(List<EditorWorkspaceItem> selectedItems)
        {
            var selectedItemsEditorItemLines = ExposeLinesInSelection(selectedItems);

            if (IsPathFindingActive())
                // Update the graph cell values matching the lines for dictionary and path finding
                GetSearchGrid(update: true);

            UpdateLines(selectedItemsEditorItemLines);
        }

        private List<EditorWorkspaceItem> GetSelectedItems()
        {
            // Returns a new list of the keys, so callers can iterate it while values in
            // _CurrentlySelectedItems are replaced.
            return [.. _CurrentlySelectedItems.Keys];
        }

        /// <summary>
        /// With snapping on and Shift not held, the preview is drawn from the selection border's
        /// position before this step's offset moves the border.
        /// </summary>
        private void DragSelectedItems(double horizontalOffset, double verticalOffset)
        {
            var shiftPressed = HotkeyHelper.ShiftPressed();
            if (EnableSnapping && !shiftPressed)
            {
                DrawSnappingPreview();
            }

            DragItems(GetSelectedItems(), horizontalOffset, verticalOffset);
        }

        /// <summary>
        /// Uses the selection border's top-left margin as the snapping point and passes the
        /// border's width and height to the drawing overload.
        /// </summary>
        private void DrawSnappingPreview()
        {
            var borderItem = _CurrentlySelectedItemsBorder;
            var borderMargin = borderItem.Margin;
            var (left, top) = borderMargin;
            var snappingPoint = new Point(left, top);

            var (borderHeight, borderWidth) = (borderItem.Height, borderItem.Width);

            DrawSnappingPreview(borderWidth, borderHeight, snappingPoint);
        }

        /// <summary>
        /// Returns the top-left corner of the raster cell containing the position, using the mouse
        /// position over ContentGrid when none is given. Example: raster 10 and (37,58) give cell
        /// (3,5) and point (30,50).
        /// </summary>
        private Point GetSnappingPoint(Point? position = null)
        {
            position ??= Mouse.GetPosition(ContentGrid);

            var gridCoordinates = GetGridCoordinate(position);

            return new Point(gridCoordinates.XCoordinate * _RasterSize, gridCoordinates.YCoordinate * _RasterSize);
        }

        private (double X, double Y) GetSnappingPoint((double X, double Y)? position = null)
        {
            position ??= Mouse.GetPosition(ContentGrid).ToTuple();

            var gridCoordinates = GetGridCoordinate(position);

            return (gridCoordinates.XCoordinate * _RasterSize, gridCoordinates.YCoordinate * _RasterSize);
        }

        /// <summary>
        /// Floors each coordinate divided by _RasterSize, so negative positions map to negative
        /// cells: x -3 with raster 10 gives cell -1, not 0.
        /// </summary>
        private GridCoordinate GetGridCoordinate(Point? position = null)
        {
            position ??= Mouse.GetPosition(ContentGrid);

            if (!position.HasValue) return GridCoordinate.Origin;

            var (x, y) = (position.Value.X, position.Value.Y);

            var snappedX = (int)Math.Floor(x / _RasterSize);
            var snappedY = (int)Math.Floor(y / _RasterSize);

            return new GridCoordinate(snappedX, snappedY, _RasterSize);
        }

        private GridCoordinate GetGridCoordinate((double X, double Y)? position = null)
        {
            position ??= Mouse.GetPosition(ContentGrid).ToTuple();

            var (x, y) = position.Value;

            var snappedX = (int)Math.Floor(x / _RasterSize);
            var snappedY = (int)Math.Floor(y / _RasterSize);

            return new GridCoordinate(snappedX, snappedY, _RasterSize);
        }

        /// <summary>
        /// Applies one offset to the items, to the segments of the stored full lines and to the
        /// selection border, so all three stay aligned.
        /// </summary>
        private void DragItems(List<EditorWorkspaceItem> items, double horizontalOffset, double verticalOffset)
        {
            foreach (var item in items)
            {
                DragItemInSelection(item, horizontalOffset, verticalOffset);
            }

            DragLineSegments(horizontalOffset, verticalOffset);

            UpdateSelectionBorderPositionRelative(horizontalOffset, verticalOffset);
        }

        /// <summary>
        /// Items missing from _CurrentlySelectedItems are not moved. For a selected item, its
        /// stored position becomes the new top-left.
        /// </summary>
        private void DragItemInSelection(EditorWorkspaceItem item, double horizontalOffset, double verticalOffset)
        {
            if (!_CurrentlySelectedItems.TryGetValue(item, out var startPosition)) return;

            var endPosition = DragItem(item, horizontalOffset, verticalOffset);
            _CurrentlySelectedItems[item] = endPosition;
        }

        /// <summary>
        /// Rebuilds the margin from the top-left only, so the right and bottom margins become 0.
        /// Returns the new top-left corner.
        /// </summary>
        private static Point DragItem(EditorWorkspaceItem item, double horizontalOffset, double verticalOffset)
        {
            var m = item.Margin;
            var updatedPosition = new Point(m.Left + horizontalOffset, m.Top + verticalOffset);
            item.Margin = new Thickness(updatedPosition.X, updatedPosition.Y, 0, 0);
            return updatedPosition;
        }

        /// <summary>
        /// Moves the item toward its target in _RasterSize equal steps, each length / _RasterSize
        /// along the normalized direction, with 20 ms between steps. Example: raster 10 and offset
        /// (30,40) give length 50 and ten 5-unit steps over about 200 ms. If cancellation is seen
        /// at the start of a step, the loop exits and the margin jumps to the target. If it comes
        /// during Task.Delay, OperationCanceledException is thrown instead.
        /// </summary>
        private static async Task<Point> DragItemWithAnimation(EditorWorkspaceItem item, double horizontalOffset, double verticalOffset, CancellationToken token)
        {
            var itemMargin = item.Margin;
            var originX = itemMargin.Left;
            var originY = itemMargin.Top;

            var targetX = originX + horizontalOffset;
            var targetY = originY + verticalOffset;

            var originPoint = new Point(originX, originY);
            var targetPoint = new Point(targetX, targetY);

            var vector = targetPoint - originPoint;

            var length = vector.Length;
            vector.Normalize();

            var stepDistance = length / _RasterSize;
            var delay = 20;

            for (var i = 1; i <= _RasterSize; i++)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                var stepVector = i * stepDistance * vector;
                var partialResult = originPoint + stepVector;

                var partialMargin = new Thickness(partialResult.X, partialResult.Y, 0, 0);
                item.Margin = partialMargin;

                await Task.Delay(delay, token);
            }

            item.Margin = new Thickness(targetX, targetY, 0, 0);

            return targetPoint;
        }

        private void DragLineSegments(IEnumerable<ISegmentedLine> segmentedLines, double horizontalOffset, double verticalOffset)
        {
            foreach (var segmentedLine in segmentedLines)
            {
                segmentedLine.AddOffsetToSegmentPoints(horizontalOffset, verticalOffset);
            }
        }

        /// <summary>
        /// Shifts only the lines stored in _FullItemLinesInSelection, so lines that lead out of the
        /// selection are not offset here.
        /// </summary>
        private void DragLineSegments(double horizontalOffset, double verticalOffset)
        {
            var segmentedLines = _FullItemLinesInSelection.OfType<ISegmentedLine>();

            DragLineSegments(segmentedLines, horizontalOffset, verticalOffset);
        }

        /// <summary>
        /// Refills the existing list rather than replacing it, so code holding this list sees the
        /// new contents.
        /// </summary>
        private void FindAndUpdateFullLinesInSelection()
        {
            var selectionFullLines = FindFullLinesForItemsInSelection();

            _FullItemLinesInSelection.Clear();
            _FullItemLinesInSelection.AddRange(selectionFullLines);
        }

        private List<EditorLine> FindFullLinesForItemsInSelection()
        {
            var currentlySelectedItems = GetSelectedItems();

            return FindFullLinesForItems(currentlySelectedItems);
        }

        /// <summary>
        /// Collects the lines of each item that is an IIOElementContainer, then keeps a line only
        /// when its connection ID has already been seen. A line listed under both of its connected
        /// items is returned on its second occurrence. A line leading outside the set appears once
        /// and is dropped. Lines with no connection, or with an empty ID, are skipped.
        /// </summary>
        private List<EditorLine> FindFullLinesForItems(List<EditorWorkspaceItem> items)
        {
            var itemsToProcess = items.OfType<IIOElementContainer>();
            var searchedLines = new List<EditorLine>();

            foreach (var item in itemsToProcess)
            {
                if (!_EditorItemLines.TryGetValue(item, out var currentLines))
                {
                    continue;
                }

                searchedLines.AddRange(currentLines);
            }

            var hashedGuids = new HashSet<Guid>();
            var foundLines = new List<EditorLine>();

            foreach (var currentLine in searchedLines)
            {
                if (!_LineDictionary.TryGetValueByKey2(currentLine, out IOConnection? connection))
                {
                    continue;
                }

                var guid = connection.ID;

                if (guid == Guid.Empty)
                {
                    continue;
                }

                var uniqueGuid = hashedGuids.Add(guid);

                if (!uniqueGuid)
                {
                    foundLines.Add(currentLine);
                }
            }

            Trace.TraceInformation($"Found {foundLines.Count} full lines in selection");

            return foundLines;
        }

        /// <summary>
        /// Nudges the selection for one arrow key. Without snapping, or with Shift held, each press
        /// moves 1 unit. With snapping, a border already on the raster moves one whole cell;
        /// otherwise it moves to the next raster line. With raster 10 and left 37, the snapped X is
        /// 30, so Left moves by -7 to 30 and Right moves by 3 to 40. Left and Up are clamped at 0,
        /// and other keys move nothing.
        /// </summary>
        private void MoveSelectedItemsWithKeyboard(Key key)
        {
            RemoveSnappingPreview();

            var currentlySelectedItems = GetSelectedItems();

            if (currentlySelectedItems is null || currentlySelectedItems.Count == 0) return;

            var shiftPressed = HotkeyHelper.ShiftPressed();
            var doSnapping = EnableSnapping && !shiftPressed;

            var (left, top) = _CurrentlySelectedItemsBorder.Margin;
            var snappedPoint = default(Point);

            if (doSnapping)
            {
                var position = new Point(left, top);
                snappedPoint = GetSnappingPoint(position);
            }

            double offsetHorizontal = 0;
            double offsetVertical = 0;

            switch (key)
            {
                case Key.Left:
                    if (doSnapping)
                    {
                        if (snappedPoint.X >= left)
                        {
                            offsetHorizontal = -_RasterSize;
                        } else
                        {
                            offsetHorizontal = snappedPoint.X - left;
                        }
                    } else
                    {
                        offsetHorizontal = -1;
                    }

                    if (left + offsetHorizontal < 0)
                    {
                        offsetHorizontal = -left;
                    }

                    break;
                case Key.Right:
                    if (doSnapping)
                    {
                        if (snappedPoint.X >= left)
                        {
                            offsetHorizontal = _RasterSize;
                        } else
                        {
                            offsetHorizontal = snappedPoint.X - left + _RasterSize;
                        }
                    } else
                    {
                        offsetHorizontal = 1;
                    }

                    break;
                case Key.Up:
                    if (doSnapping)
                    {
                        if (snappedPoint.Y >= top)
                        {
                            offsetVertical = -_RasterSize;
                        } else
                        {
                            offsetVertical = snappedPoint.Y - top;
                        }
                    } else
                    {
                        offsetVertical = -1;
                    }

                    if (top + offsetVertical < 0)
                    {
                        offsetVertical = -top;
                    }

                    break;
                case Key.Down:
                    if (doSnapping)
                    {
                        if (snappedPoint.Y >= top)
                        {
                            offsetVertical = _RasterSize;
                        } else
                        {
                            offsetVertical = snappedPoint.Y - top + _RasterSize;
                        }
                    } else
                    {
                        offsetVertical = 1;
                    }

                    break;
                default:
                    break;
            }

            // The offsets were computed from the selection border, and DragItems applies them to
            // every selected item, the full-line segments and the border together.
            DragItems(currentlySelectedItems, offsetHorizontal, offsetVertical);

            UpdateLayout();

            ExpandContent();

            UpdateLines();
        }

        /// <summary>
        /// Defaults to the current selection. Collects the lines of each item that is an
        /// IIOElementContainer with an entry in _EditorItemLines, so a line shared by two selected
        /// items is listed once per item.
        /// </summary>
        private List<EditorLine> GetAllLinesForSelection(List<EditorWorkspaceItem>? selectedItems = null)
        {
            var selectedItemLines = new List<EditorLine>();

            selectedItems ??= GetSelectedItems();

            foreach (var item in selectedItems.OfType<IIOElementContainer>())
            {
                if (!_EditorItemLines.TryGetValue(item, out var currentLines))
                {
                    continue;
                }

                selectedItemLines.AddRange(currentLines);
            }

            return selectedItemLines;
        }

        /// <summary>
        /// Collapses every line of the items and returns them. ExposeLinesInSelection makes the
        /// same set visible again.
        /// </summary>
        private List<EditorLine> HideLinesInSelection(List<EditorWorkspaceItem>? selectedItems = null)
        {
            var selectedItemLines = GetAllLinesForSelection(selectedItems);

            foreach (var line in selectedItemLines)
            {
                line.Visibility = Visibility.Collapsed;
            }

            return selectedItemLines;
        }

        private List<EditorLine> ExposeLinesInSelection(List<EditorWorkspaceItem>? selectedItems = null)
        {
            var selectedItemLines = GetAllLinesForSelection(selectedItems);

            foreach (var line in selectedItemLines)
            {
                line.Visibility = Visibility.Visible;
            }

            return selectedItemLines;
        }
    }
}
