/*
 * Draws a connection line from a start point through user-editable bend points to an end point,
 * with each leg either straight or routed by the shared SmartLineBuilder. Every change flows
 * through UpdateAfterLineChange. It rebuilds the path and fills _CurrentLineProperties with one
 * entry per leg, then refreshes the bend-point neighbours, recreates one collider per leg, and
 * repositions the menu and activity indicator. Colliders carry their leg index as Tag, so a double
 * click or the context menu can insert a bend point at that index. Dragging a bend point snaps it
 * to guides built from its neighbours unless Shift is held. Committed edits are reported through
 * SendLinePropertyUpdate.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_CommonControls.WPF.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SiMon_Classes;
using SiMon_CommonControls.WPF.Helper;
using SiMon_Common.Extensions;
using SiMon_Common.Models;
using SiMon_CommonControls.WPF.Extensions;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Models;
using Path = System.Windows.Shapes.Path;

namespace TorleLor.Editor.Controls.Lines
{
    /// <summary>
    /// Interaction logic for StraightSegmentedEditorLine.xaml
    /// </summary>
    public partial class StraightSegmentedEditorLine : EditorLine, ISegmentedLine
    {
        #region DependencyProperties

        /// <summary>
        /// Defaults to true. Toggling it swaps the collider brush and rebuilds the colliders.
        /// </summary>
        public static readonly DependencyProperty ShowColliderProperty =
            DependencyProperty.Register(nameof(ShowCollider),
                                        typeof(bool),
                                        typeof(StraightSegmentedEditorLine),
                                        new PropertyMetadata(true, ShowColliderPropertyChanged));

        public bool ShowCollider
        {
            get => (bool)GetValue(ShowColliderProperty);
            set => SetValue(ShowColliderProperty, value);
        }

        /// <summary>
        /// A true value paints the colliders with the active brush, and false makes them
        /// transparent.
        /// </summary>
        private static void ShowColliderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is StraightSegmentedEditorLine segmentedLine
                && e.NewValue is bool newShowCollider)
            {
                segmentedLine.ColliderBackgroundBrush = newShowCollider ? _ActiveColliderBrush : _InactiveColliderBrush;
                segmentedLine.UpdateCollider();
            }
        }

        /// <summary>
        /// Defaults to false, which gives straight legs. When true, every leg between consecutive
        /// points is built by SmartLineBuilder.
        /// </summary>
        public static readonly DependencyProperty UseSmartLinesProperty =
            DependencyProperty.Register(nameof(UseSmartLines),
                                        typeof(bool),
                                        typeof(StraightSegmentedEditorLine),
                                        new PropertyMetadata(false, UseSmartLinesPropertyChanged));

        public bool UseSmartLines
        {
            get => (bool)GetValue(UseSmartLinesProperty);
            set => SetValue(UseSmartLinesProperty, value);
        }

        /// <summary>
        /// Any change rebuilds the geometry and reports the new mode, so the stored line properties
        /// carry UsesSmartLines.
        /// </summary>
        private static void UseSmartLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is StraightSegmentedEditorLine segmentedLine
                && e.NewValue is bool)
            {
                segmentedLine.UpdateAfterLineChange();
                segmentedLine.SendLinePropertyUpdate();
            }
        }
        #endregion

        #region privatedFields

        /// <summary>
        /// Set only in the constructor. When true, every editing handler returns early and the
        /// context menu is suppressed.
        /// </summary>
        private readonly bool _IsReadOnly;
        private static readonly Brush _ActiveColliderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a00012a2"));
        private static readonly Brush _InactiveColliderBrush = Brushes.Transparent;
        /// <summary>
        /// A single static builder is shared by every line instance for smart routing.
        /// </summary>
        private static readonly SmartLineBuilder _LineBuilder = new SmartLineBuilder();

        #endregion

        #region ClassFields
        /// <summary>
        /// Saves the last smart line pn the geometry to allow hit testing againts the lin geometry.
        /// </summary>
        private readonly List<SmartLineProperties> _CurrentLineProperties = new List<SmartLineProperties>();

        /// <summary>
        /// Holds one PathCollider per leg, indexed like _CurrentLineProperties, with that index
        /// stored in Tag.
        /// </summary>
        private readonly List<Collider> _Collider = new List<Collider>();
        /// <summary>
        /// Holds the bend points between start and end, in drawing order. _Start and _End are not
        /// in this list.
        /// </summary>
        private readonly List<DisplayPoint> _Segments = new List<DisplayPoint>();
        /// <summary>
        /// Holds snapping guides while a bend point is dragged; the list is filled at drag start
        /// and cleared at drag end.
        /// </summary>
        private readonly List<SnappingPoint> _SnappingPoints = new List<SnappingPoint>();

        /// <summary>
        /// Bound in the view as the collider fill. ShowColliderPropertyChanged switches it.
        /// </summary>
        [ObservableProperty]
        private Brush _ColliderBackgroundBrush = _InactiveColliderBrush;

        /// <summary>
        /// This is the distance passed to SnappingPoint.CanSnap when testing each guide.
        /// </summary>
        [ObservableProperty]
        private double _SnappingDistance = 7.5;

        /// <summary>
        /// While true, SetStatus keeps the bend-point markers visible so a drag is not interrupted
        /// by status changes.
        /// </summary>
        private bool _SegmentIsBeingDragged;
        /// <summary>
        /// This is scratch storage reused by every move event for the snap candidates and their
        /// direction.
        /// </summary>
        private readonly List<(Point, SnappingDirection)> _PossibleSnappingPoints = new List<(Point, SnappingDirection)>();
        private Point _Start;
        private Point _End;

        [ObservableProperty]
        private Point _LineCenter;

        [ObservableProperty]
        private Point _LineMenuCenter;

        /// <summary>
        /// Measures the gap between two left clicks on a leg; a mouse move stops it, so only a
        /// click–click within 300 ms counts.
        /// </summary>
        private readonly Stopwatch _Timer = new Stopwatch();
        private Point _LastContextMenuMousePosition;

        /// <summary>
        /// These views wrap the private lists so XAML can bind to them. Each list change must be
        /// followed by Refresh, because the lists themselves raise no change notifications.
        /// </summary>
        public ICollectionView ColliderView { get; }

        public ICollectionView SegmentsView { get; }

        public ICollectionView SnappingPointsView { get; }

        public Path Path => MainPath;
        #endregion
        
        #region constructor
        /// <summary>
        /// Start and end are required. The optional segments become the bend points, in the given
        /// order.
        /// </summary>
        public StraightSegmentedEditorLine(Point startPoint, Point endPoint, List<Point>? segments = null, bool isReadonly = false)
        {
            // This must run first because MainPath, LineMenu and ConnectionActivityIndicator come
            // from the XAML.
            InitializeComponent();
            _IsReadOnly = isReadonly;
            if (segments != null)
                _Segments.AddRange(segments.Select(x => new DisplayPoint(x, EditorSegmentIndicator.CenterOffsetFunction)));

            // The views are created before UpdateLineCoordinates so that UpdateCollider can
            // refresh ColliderView on the first build.
            ColliderView = System.Windows.Data.CollectionViewSource.GetDefaultView(_Collider);
            SegmentsView = System.Windows.Data.CollectionViewSource.GetDefaultView(_Segments);
            SnappingPointsView = System.Windows.Data.CollectionViewSource.GetDefaultView(_SnappingPoints);

            UpdateLineCoordinates(startPoint, endPoint);
        }
        #endregion

        #region currentStatus
        /// <inheritdoc/>
        public override bool IsHitByPoint(Point hitTestPoint)
        {
            // Hit-tests this control's visual tree, so any visible part under the point counts as
            // a hit, colliders and markers included.
            return VisualTreeHelper.HitTest(this, hitTestPoint) != null;
        }

        /// <inheritdoc/>
        public override bool IsHitByCircle(CircleCollider collisionItem)
        {
            return false;
        }

        /// <inheritdoc/>
        public override bool IsHitByRect(Rect collisionItem)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// The base bullet handling runs first. Then the bend-point markers are hidden and shown
        /// again only for Hover or Selected, unless a drag is in progress.
        /// </summary>
        public override void SetStatus(EditorItemStatus status)
        {
            base.SetStatus(status);

            if(!_SegmentIsBeingDragged)
                SetSegmentVisibility(false);

            switch (status)
            {
                case EditorItemStatus.Idle:
                    LineStrokeColor = IdleStrokeBrush;
                    SetLineMenuVisibility(false);
                    break;

                case EditorItemStatus.Hovered:
                    LineStrokeColor = HoverStrokeBrush;
                    SetLineMenuVisibility(false);
                    SetSegmentVisibility(true);
                    break;

                case EditorItemStatus.Selected:
                    LineStrokeColor = SelectedStrokeBrush;
                    SetLineMenuVisibility(true);
                    SetSegmentVisibility(true);
                    break;
            }
        }

        /// <summary>
        /// Showing the menu recalculates its position first, because the line may have changed
        /// since it was last placed.
        /// </summary>
        public void SetLineMenuVisibility(bool isVisible)
        {
            if (isVisible)
            {
                UpdateLineMenuPosition();
                IsMenuVisible = true;
            }
            else
            {
                IsMenuVisible = false;
            }
        }

        private void SetSegmentVisibility(bool isVisible)
        {
            foreach (var segment in _Segments)
            {
                segment.IsVisible = isVisible;
            }
        }

        /// <summary>
        /// Places the line menu 50 units right of and 50 units above the midpoint along the path.
        /// </summary>
        private void UpdateLineMenuPosition()
        {
            var centerPoint = GetPathCenterPosition();
            var menuPoint = new Vector(50, -50) + centerPoint;
            LineMenuCenter = menuPoint;
            SetPosition(LineMenu, centerPoint, 50,-50);
        }

        private void UpdateConnectionActivityIndicator()
        {
            SetPositionToCenterOfLine(ConnectionActivityIndicator);
        }

        /// <summary>
        /// Centres the element on the path midpoint and returns the applied margin.
        /// </summary>
        private Thickness SetPositionToCenterOfLine(FrameworkElement element, double xOffset = 0, double yOffset = 0)
        {
            var centerPoint = GetPathCenterPosition();
            return SetPosition(element, centerPoint, xOffset, yOffset);
        }

        /// <summary>
        /// Centres the element on the position by setting its left and top margins, then adds the
        /// offsets. For example, a 20×10 element at (100,50) with offsets (50,-50) gets the margin
        /// (140,-5,0,0).
        /// </summary>
        private Thickness SetPosition(FrameworkElement element, Point position, double xOffset = 0, 
                                      double yOffset = 0)
        {
            var x = position.X - element.Width / 2;
            var y = position.Y - element.Height / 2;

            // Width and Height are NaN until they are set explicitly, and the NaN check then falls
            // back to 0.
            x = double.IsNaN(x) ? 0 : x;
            y = double.IsNaN(y) ? 0 : y;

            x += xOffset;
            y += yOffset;

            var currentMargins = new Thickness(x, y, 0, 0);
            element.Margin = currentMargins;
            return currentMargins;
        }

        /// <summary>
        /// Walks the legs until half the total length is reached, then asks SmartLineBuilder for
        /// the point on that leg. For leg lengths 30 and 70, half is 50 and the second leg is
        /// chosen with a running total of 100. It is 20 units in, giving a fraction of 20/70 ≈
        /// 0.29. The result is also stored in LineCenter.
        /// </summary>
        private Point GetPathCenterPosition()
        {
            var traversedLines = GetSmartLineLengths();
            var totalLength = traversedLines.Sum(x => x.Item2);
            var traveledLength = totalLength / 2;

            var currentTraveledLength = 0.0;
            var currentLineLength = 0.0;
            SmartLineProperties? lineProperties = null;
            foreach (var (properties, length) in traversedLines)
            {
                currentTraveledLength += length;

                // The first leg whose running total reaches the halfway mark contains the
                // midpoint.
                if (currentTraveledLength >= traveledLength)
                {
                    currentLineLength = length;
                    lineProperties = properties;
                    break;
                }

            }

            // With no legs, (0,0) is returned and LineCenter keeps its old value.
            if(lineProperties == null)
                return default;

            // This is how far the midpoint lies before the end of the chosen leg, and subtracting
            // it from the leg length gives the distance from the leg's start.
            var segmentStart = currentTraveledLength - traveledLength;
            var segmentLength = currentLineLength - segmentStart;
            var percentAlong = 0.5;
            
            // A zero-length leg would divide by zero, so it keeps the default fraction of 0.5.
            if (!currentLineLength.IsZero())
                percentAlong = segmentLength / currentLineLength;

            var point = SmartLineBuilder.GetLinePosition(lineProperties, percentAlong);
            LineCenter = point;
            return point;
        }

        /// <summary>
        /// The lengths are computed lazily from the last built leg properties, so they are only
        /// current after UpdateSegmentedLine has run.
        /// </summary>
        private IEnumerable<(SmartLineProperties, double)> GetSmartLineLengths()
        {
            foreach (var property in _CurrentLineProperties)
            {
                yield return (property, SmartLineBuilder.GetLineLength(property));
            }
        }

        /// <summary>
        /// Moves the endpoints and rebuilds everything derived from them. No property update is
        /// raised here.
        /// </summary>
        public void UpdateLineCoordinates(Point startPoint, Point endPoint)
        {
            SetStartPoint(startPoint);
            SetEndPoint(endPoint);

            UpdateAfterLineChange();
        }

        /// <summary>
        /// The order matters. UpdateSegmentedLine refills _CurrentLineProperties, and the collider,
        /// menu and indicator updates all read that list afterwards.
        /// </summary>
        private void UpdateAfterLineChange()
        {
            UpdateSegmentedLine();
            UpdateAllNeighbours();
            UpdateCollider();
            UpdateLineMenuPosition();
            UpdateConnectionActivityIndicator();
        }

        private void SetStartPoint(Point point) => _Start = point;
        private void SetEndPoint(Point point) => _End = point;

        /// <summary>
        /// Builds an open, unfilled path figure from _Start through every bend point to _End.
        /// </summary>
        private void UpdateSegmentedLine()
        {
            var segments = CreatePathSegments();
            var pathFigure = new PathFigure(_Start, segments, false);
            var geometry = new PathGeometry(new[] { pathFigure });
            MainPath.Data = geometry;
        }

        /// <summary>
        /// Creates one collider per leg from its geometry. The Tag is the leg index, which the
        /// click and menu handlers use as the insertion index into _Segments.
        /// </summary>
        private void UpdateCollider()
        {
            _Collider.Clear();

            foreach (var (properties, i) in _CurrentLineProperties.Select((x, i)=> (x, i)))
            {
                var geometry = properties.Geometry;
                var pathCollider = new PathCollider(geometry) { Tag = i };
                _Collider.Add(pathCollider);
            }

            ColliderView?.Refresh();
        }

        /// <summary>
        /// Clears and refills _CurrentLineProperties as a side effect, so this is the only place
        /// that list is populated.
        /// </summary>
        private IEnumerable<PathSegment> CreatePathSegments()
        {
            _CurrentLineProperties.Clear();

            var pathProperties = UseSmartLines 
                                    ? CreateSmartPathSegments() 
                                    : CreateStraightPathSegments();
            _CurrentLineProperties.AddRange(pathProperties);
            return pathProperties.Select(x => x.PathSegment);
        }

        /// <summary>
        /// Produces one smart-routed leg for each consecutive pair of points, from _Start through
        /// the bend points to _End.
        /// </summary>
        private IEnumerable<SmartLineProperties> CreateSmartPathSegments()
        {
            var lastPoint = _Start;

            foreach (var currentPoint in GetSegmentPoints())
            {
                yield return _LineBuilder.BuildSmartLine(lastPoint, currentPoint);

                lastPoint = currentPoint;
            }
        }

        /// <summary>
        /// Produces the same pairing as the smart variant, but each leg is a straight line.
        /// </summary>
        private IEnumerable<SmartLineProperties> CreateStraightPathSegments()
        {
            var lastPoint = _Start;

            foreach (var currentPoint in GetSegmentPoints())
            {
                yield return SmartLineBuilder.CreateStraightPathProperties(lastPoint, currentPoint);
                lastPoint = currentPoint;
            }
        }

        /// <summary>
        /// Returns every point of the line in order: start, bend points, then end.
        /// </summary>
        private IEnumerable<Point> GetAllPoints() => Enumerable.Empty<Point>().Append(_Start).Concat(GetSegmentPoints());
        /// <summary>
        /// Returns the bend points followed by _End. Each is the far end of one leg.
        /// </summary>
        private IEnumerable<Point> GetSegmentPoints() => _Segments.Select(x => x.Point).Append(_End);

        /// <summary>
        /// Records where the menu was opened, in this control's coordinates, so AddSegment_Click
        /// can place the new bend point there.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            _LastContextMenuMousePosition = Mouse.GetPosition(this);
        }

        /// <summary>
        /// The position is reset to (0,0) when the menu closes.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            _LastContextMenuMousePosition = default;
        }

        /// <summary>
        /// Inserts a bend point on the leg whose collider opened the context menu, at the point on
        /// that leg nearest to where the menu was opened.
        /// </summary>
        private void AddSegment_Click(object sender, RoutedEventArgs e)
        {
            if (_IsReadOnly)
                return;

            if (sender is not MenuItem item)
                return;
            
            // The leg index is found through the menu's placement target, whose DataContext must
            // be the collider.
            if (!TryFindColliderFromMenuItem(item, out var collider))
                return;

            if (collider is null)
                return;

#pragma warning disable RCS1028
            if (collider.Tag is not int nearestColliderIndex)
                return;
#pragma warning restore RCS1028

            // A stale Tag from an earlier build can exceed the current leg count; such clicks are
            // ignored.
            if (nearestColliderIndex >= _CurrentLineProperties.Count)
                return;

            //At this point we have the geometry for the collider of the segment to which we want to add a new point.
            var lineSegment = _CurrentLineProperties[nearestColliderIndex];

            Trace.TraceInformation($"Found collider for segment with index: {nearestColliderIndex}");
            //Now we need to determine the exakt position based on where the context menu was opened.
            var menuPosition = _LastContextMenuMousePosition;
            var nearestPoint = SmartLineBuilder.FindNearestPoint(lineSegment, menuPosition, return_offset: 3);
            AddSegment(nearestPoint, nearestColliderIndex);
        }

        /// <summary>
        /// Leg i runs from point i to point i+1 of GetAllPoints, so inserting at index i puts the
        /// new point between them. For example, leg 0 (start → first bend) inserts before the first
        /// bend. The new marker is visible straight away, and the change is reported.
        /// </summary>
        private void AddSegment(Point point, int index)
        {
            if(_IsReadOnly)
                return;

            var funct = EditorSegmentIndicator.CenterOffsetFunction;
            var displayPoint = new DisplayPoint(point, funct) { IsVisible = true };
            _Segments.Insert(index, displayPoint);
            SegmentsView?.Refresh();
            UpdateAfterLineChange();
            SendLinePropertyUpdate();
        }

        /// <summary>
        /// Gives each bend point its previous and next point on the line. For start S, bends A and
        /// B, and end E, A receives [S,B] and B receives [A,E]; these neighbours feed the snapping
        /// guides.
        /// </summary>
        private void UpdateAllNeighbours()
        {
            var lastPoint = _Start;
            var count = _Segments.Count;

            for (int i = 0; i < count; i++)
            {
                var currentDp = _Segments[i];
                var points = new List<Point>();
                points.Add(lastPoint);

                // The last bend point has no following bend point, so its next neighbour is the
                // end point.
                if (i + 1 < count)
                {
                    var nextDp = _Segments[i + 1];
                    var nextPoint = nextDp.Point;
                    points.Add(nextPoint);
                }
                else
                {
                    points.Add(_End);
                }

                currentDp.UpdateNeighbours(points);
                lastPoint = currentDp.Point;
            }
        }

        /// <summary>
        /// Shifts only the bend points by the given offset; start and end are unchanged. The change
        /// is then reported.
        /// </summary>
        public void AddOffsetToSegmentPoints(double horizontalOffset, double verticalOffset)
        {
            foreach (var segment in _Segments)
            {
                var point = segment.Point;
                var calculatedPoint = new Point(point.X + horizontalOffset, point.Y + verticalOffset);
                segment.Point = calculatedPoint;
            }

            SendLinePropertyUpdate();
        }

        /// <summary>
        /// Follows MenuItem → ContextMenu → PlacementTarget → DataContext. It returns false with a
        /// null collider if any link is missing or of another type.
        /// </summary>
        private static bool TryFindColliderFromMenuItem(MenuItem item, out Collider? collider)
        {
            collider = null;

            if (item.Parent is not ContextMenu contextMenu)
                return false;

            if (contextMenu.PlacementTarget is not FrameworkElement menuTarget)
                return false;

            if (menuTarget.DataContext is not Collider itemCollider)
                return false;

            collider = itemCollider;

            return true;
        }

        /// <summary>
        /// Handles a removal request raised by a bend-point marker.
        /// </summary>
        private void SegmentIndicator_RemoveRequest(object sender, EventArgs e)
        {
            if(sender is not EditorSegmentIndicator editorSegmentIndicator)
                return;

            RemoveSegment(editorSegmentIndicator);
        }

        /// <summary>
        /// The marker's LocalPoint is the DisplayPoint it represents. That point is removed from
        /// _Segments, and the path and colliders are rebuilt.
        /// </summary>
        private void RemoveSegment(EditorSegmentIndicator indicator)
        {
            if (_IsReadOnly)
                return;

            var point = indicator.LocalPoint;

            if (point == null)
                return;

            _Segments.Remove(point);
            UpdateAfterLineChange();
            SegmentsView?.Refresh();
            SendLinePropertyUpdate();
        }

        /// <summary>
        /// Removes every bend point, leaving straight or smart legs directly from start to end, and
        /// reports the change.
        /// </summary>
        private void RemoveAllSegments_Click(object sender, RoutedEventArgs e)
        {
            if (_IsReadOnly)
                return;

            _Segments.Clear();
            SegmentsView?.Refresh();
            
            UpdateAfterLineChange();
            SendLinePropertyUpdate();
        }

        /// <summary>
        /// Drives a drag in three phases. Start builds guides and marks the drag, each move
        /// repositions the point with snapping, and finish clears the guides and reports the final
        /// shape.
        /// </summary>
        private void SegmentIndicator_Movement(object sender, SegmentMovementEventArgs e)
        {
            if(_IsReadOnly)
                return;

            if (sender is not EditorSegmentIndicator editorSegmentIndicator)
                return;

            var displayPoint = editorSegmentIndicator.LocalPoint;

            if (displayPoint == null)
                return;

            switch (e.MovementType)
            {
                // Guides are built from the neighbours that UpdateAllNeighbours stored at the last
                // rebuild.
                case SegmentMovementType.Started:
                    DrawSnappingPointsAndLines(displayPoint);
                    _SegmentIsBeingDragged = true;
                    break;

                case SegmentMovementType.Movement:
                    HandleSegmentMovement(displayPoint, e.MovementVector);
                    break;

                case SegmentMovementType.Finished:
                    HideSnappingPoints();
                    SendLinePropertyUpdate();
                    _SegmentIsBeingDragged = false;
                    break;
            }
        }

        /// <summary>
        /// Each neighbour gets a guide that reaches at least 25 units in every direction, or 1.25
        /// times its distance to the farthest neighbour coordinate on that side. For neighbours
        /// (0,0) and (100,40), the first gets left 25, right 125, up 25 and down 50.
        /// </summary>
        private void DrawSnappingPointsAndLines(DisplayPoint displayPoint)
        {
            var neighbourPoints = displayPoint.NeighbourPoints;
            var minX = neighbourPoints.Min(x => x.X);
            var maxX = neighbourPoints.Max(x => x.X);
            var minY = neighbourPoints.Min(x => x.Y);
            var maxY = neighbourPoints.Max(x => x.Y);

            foreach (var point in neighbourPoints)
            {
                var left = Math.Max(25, Math.Abs(point.X - minX) * 1.25);
                var right = Math.Max(25, Math.Abs(point.X - maxX) * 1.25);
                var up = Math.Max(25, Math.Abs(point.Y - minY) * 1.25);
                var down = Math.Max(25, Math.Abs(point.Y - maxY) * 1.25);
                _SnappingPoints.Add(new SnappingPoint(point, left, up, right, down));
            }

            SnappingPointsView?.Refresh();
        }

        private void HideSnappingPoints()
        {
            _SnappingPoints.Clear();
            SnappingPointsView?.Refresh();
        }

        /// <summary>
        /// The movement vector is added to the stored point rather than read from the mouse.
        /// Snapping is applied unless either Shift key is held. The line is rebuilt on every move,
        /// but the change is reported only when the drag finishes.
        /// </summary>
        private void HandleSegmentMovement(DisplayPoint displayPoint, Vector movementVector)
        {
            var currentPoint = displayPoint.Point;
            var evaluatedPoint = currentPoint + movementVector;

            var snapping = 
                !Keyboard.IsKeyDown(Key.LeftShift)
                && !Keyboard.IsKeyDown(Key.RightShift);

            if (snapping)
                evaluatedPoint = EvaluateSnappingPoint(evaluatedPoint);

            displayPoint.Point = evaluatedPoint;
            UpdateAfterLineChange();
            // The candidates are discarded after each move, and EvaluateSnappingPoint refills them
            // on the next one.
            _PossibleSnappingPoints.Clear();
        }

        /// <summary>
        /// Every guide within SnappingDistance contributes a candidate point together with the axis
        /// it snaps on.
        /// </summary>
        private Point EvaluateSnappingPoint(Point currentPoint)
        {
            _PossibleSnappingPoints.Clear();

            foreach (var test in _SnappingPoints)
            {
                if(test.CanSnap(currentPoint, out var calculatedPoint, out var direction, SnappingDistance))
                {
                    _PossibleSnappingPoints.Add((calculatedPoint, direction));
                }
            }

            return AggregateSnappingPoints(_PossibleSnappingPoints, currentPoint);
        }

        /// <summary>
        /// With no candidates, the point is returned unchanged. A single candidate is taken as it
        /// is. With several candidates, each axis takes the closest candidate on that axis.
        /// Vertical adjusts Y, Horizontal adjusts X, Both adjusts both, and None is ignored.
        /// </summary>
        private Point AggregateSnappingPoints(List<(Point, SnappingDirection)> points, Point originPoint)
        {
            var count = points.Count;

            if (count == 0)
                return originPoint;

            if (count == 1)
                return points[0].Item1;

            // Grouping by direction lets each axis be handled independently of the others.
            var groupedPoints = _PossibleSnappingPoints.GroupBy(x => x.Item2);

            double originX = originPoint.X;
            double originY = originPoint.Y;
            // Offsets start at double.MaxValue, so the first candidate on an axis always wins the
            // comparison.
            double xOffset = double.MaxValue;
            double yOffset = double.MaxValue;
            bool xWasSet = false;
            bool yWasSet = false;

            foreach (var group in groupedPoints)
            {
                switch (group.Key)
                {
                    case SnappingDirection.None:
                        break;

                    case SnappingDirection.Vertical:
                        foreach (var (point, direction) in group)
                        {
                            var (xValue, yValue) = (point.X, point.Y);
                            yOffset = CheckForShorterDistance(originY, yValue, yOffset);
                            yWasSet = true;
                        }

                        break;

                    case SnappingDirection.Horizontal:
                        foreach (var (point, direction) in group)
                        {
                            var (xValue, yValue) = (point.X, point.Y);
                            xOffset = CheckForShorterDistance(originX, xValue, xOffset);
                            xWasSet = true;
                        }

                        break;

                    case SnappingDirection.Both:
                        foreach (var (point, direction) in group)
                        {
                            var (xValue, yValue) = (point.X, point.Y);
                            xOffset = CheckForShorterDistance(originX, xValue, xOffset);
                            xWasSet = true;

                            yOffset = CheckForShorterDistance(originY, yValue, yOffset);
                            yWasSet = true;
                        }
                        break;
                }
            }

            // Subtracting origin-minus-candidate lands exactly on the chosen coordinate. For
            // example, origin (10,20) with a Vertical candidate at y 18 and a Horizontal candidate
            // at x 13 gives (13,18).
            var newX = originPoint.X;
            var newY = originPoint.Y;

            if (xWasSet)
                newX -= xOffset;

            if (yWasSet)
                newY -= yOffset;

            return new Point(newX, newY);
        }

        /// <summary>
        /// Returns the signed offset from the candidate to the origin if it is smaller in magnitude
        /// than the current best offset; otherwise the current best is kept.
        /// </summary>
        private static double CheckForShorterDistance(double point1, double point2, double compareDistance)
        {
            var overallDistance = point1 - point2;
            return MinByAbsoluteValue(overallDistance, compareDistance);
        }

        /// <summary>
        /// On equal magnitudes the second value wins, so an earlier candidate is kept over a later
        /// one at the same distance.
        /// </summary>
        private static double MinByAbsoluteValue(double value1, double value2)
        {
            var valueAbs1 = Math.Abs(value1);
            var valueAbs2 = Math.Abs(value2);

            if (valueAbs1 < valueAbs2)
                return value1;

            return value2;
        }

        /// <summary>
        /// Switches routing mode from the line menu, rebuilds the line and reports the change.
        /// </summary>
        private void SmartLineModeChanged(object sender, bool e)
        {
            if (sender is not EditorLineMenu lineMenu)
                return;

            UseSmartLines = e;
            UpdateAfterLineChange();
            SendLinePropertyUpdate();
        }

        /// <summary>
        /// Publishes all points, from start through the bend points to end, together with the
        /// routing mode. This is how edits leave the control.
        /// </summary>
        private void SendLinePropertyUpdate()
        {
            var segmentPoints = GetAllPoints();
            var tuples = segmentPoints.ToTuples();
            var properties = new ExtendedEditorPathProperties(tuples) { UsesSmartLines = UseSmartLines };
            RaisePropertiesUpdated(properties);
        }

        /// <summary>
        /// Expects the full point list including start and end. Only the inner points replace the
        /// bend points, and lists with fewer than two points are ignored.
        /// </summary>
        public void ApplySegmentationPoints(List<Point> segmentPoints)
        {
            if(segmentPoints.Count < 2)
                return;

            // The first and last entries are dropped, so the current _Start and _End stay as they
            // are.
            var segments = segmentPoints.Skip(1).SkipLast(1).ToList();
            _Segments.Clear();

            _Segments.AddRange(segments.Select(x => new DisplayPoint(x, EditorSegmentIndicator.CenterOffsetFunction)));
            SegmentsView?.Refresh();

            UpdateAfterLineChange();
        }

        /// <summary>
        /// Any mouse move over a leg stops the click timer, so a drag cannot count as a double
        /// click.
        /// </summary>
        private void Path_MouseMove(object sender, MouseEventArgs e)
        {
            _Timer.Stop();
        }

        /// <summary>
        /// The first click, or a click after 300 ms, only restarts the timer. A second click within
        /// 300 ms adds a bend point at the nearest spot on the clicked leg and shows the markers.
        /// </summary>
        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_IsReadOnly)
                return;

            if (!_Timer.IsRunning || !(_Timer.ElapsedMilliseconds < 300))
            {
                _Timer.Restart();
                return;
            }

            if (sender is not Path path)
                return;

            if (path.DataContext is not Collider collider)
                return;

#pragma warning disable RCS1028
            // The leg index comes from the collider's Tag, as set in UpdateCollider.
            if (collider.Tag is not int nearestColliderIndex)
                return;
#pragma warning restore RCS1028

            if (nearestColliderIndex >= _CurrentLineProperties.Count)
                return;

            //At this point we have the geometry for the collider of the segment to which we want to add a new point.
            var lineSegment = _CurrentLineProperties[nearestColliderIndex];

            Trace.TraceInformation($"Found collider for segment with index: {nearestColliderIndex}");
            //Now we need to determine the exakt position based on the current mouse position.
            var mousePosition = Mouse.GetPosition(this);
            var nearestPoint = SmartLineBuilder.FindNearestPoint(lineSegment, mousePosition, return_offset: 3);
            // The menu is hidden after insertion, and the markers are shown so the new point can
            // be dragged at once.
            AddSegment(nearestPoint, nearestColliderIndex);
            SetLineMenuVisibility(false);
            SetSegmentVisibility(true);
            _Timer.Stop();
        }

        /// <summary>
        /// Double-clicking a bend-point marker removes that bend point.
        /// </summary>
        private void EditorSegmentIndicator_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(sender is not EditorSegmentIndicator editorSegmentIndicator)
                return;

            RemoveSegment(editorSegmentIndicator);
        }

        /// <summary>
        /// Marking the event handled stops the context menu from opening on read-only lines.
        /// </summary>
        private void Grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (_IsReadOnly)
                e.Handled = true;
        }
    }
}
