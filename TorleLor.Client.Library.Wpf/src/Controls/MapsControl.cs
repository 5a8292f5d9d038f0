/*
 * Hosts a Mapsui map with an OpenStreetMap tile layer inside a templated WPF control, and keeps a
 * single point marker, a position text and a zoom slider in step with it. OnApplyTemplate wires
 * the template parts and calls InitMap. Once the viewport is initialized, RedrawFromScratch
 * centers on the stored world position and zooms to a starting resolution. Zoom buttons, the
 * wheel, a double click and the slider each record an expected target resolution and open a
 * one-shot gate. The next ViewportChanged then maps that resolution to a 0–100 slider percentage
 * over an ascending resolution list. Flags let the control tell its own slider and coordinate
 * writes apart from outside ones, so a change is not fed back into a second zoom or redraw.
 */
using Mapsui;
using Mapsui.Animations;
using Mapsui.Extensions;
using Mapsui.Layers;
using Mapsui.Limiting;
using Mapsui.Manipulations;
using Mapsui.Nts;
using Mapsui.Nts.Extensions;
using Mapsui.Projections;
using Mapsui.Providers;
using Mapsui.Rendering.Skia;
using Mapsui.Styles;
using Mapsui.Tiling;
using Mapsui.Tiling.Layers;
using Mapsui.UI.Wpf;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorleLor.Client.Library.Controls
{
    /// <summary>
    /// Every part is optional: OnApplyTemplate type-checks each lookup and skips a part that is
    /// missing or of another type, and the members that use a part test its field for null.
    /// </summary>
    [TemplatePart(Name = "PART_ZoomInButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_ZoomOutButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_CloseMapButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_OpenMapButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_ZoomSlider", Type = typeof(Slider))]
    [TemplatePart(Name = "PART_LonLatTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_MapsContentControl", Type = typeof(ContentControl))]
    [TemplatePart(Name = "PART_TopRightVisibilityGrid", Type = typeof(Grid))]
    public class MapsControl : UserControl
    {
        #region === Fields ===

        /// <summary>
        /// World position in spherical-mercator meters, not degrees, that the marker sits on and
        /// RedrawFromScratch centers on; InitMap, the coordinate callbacks and a right click
        /// overwrite it.
        /// </summary>
        private MPoint _StartingPos = new MPoint(1232786.36487850316968, 6253954.44933038018644);

        /// <summary>
        /// Created with the control, so Map and Navigator exist before any template is applied;
        /// OnApplyTemplate places it in the content part.
        /// </summary>
        private readonly MapControl _MapControl = new();
        /// <summary>
        /// Installed as the navigator's limiter in InitMap; its static
        /// CalculateResolutionAtWhichMapFillsViewport also caps the resolution list in
        /// GetAvailableResolutions.
        /// </summary>
        private CustomViewportLimiterKeepWithinExtent _ViewportLimiter = new();

        private Button? _ZoomInButton;
        private Button? _ZoomOutButton;
        private Button? _CloseMapButton;
        private Button? _OpenMapButton;
        private Slider? _ZoomSlider;
        private TextBlock? _LonLatTextBlock;
        private ContentControl? _MapsContentControl;
        private Grid? _TopRightVisibilityGrid;

        /// <summary>
        /// One flag per coordinate property. A right click sets both, and the Longitude and
        /// Latitude callbacks each clear their own and skip the redraw, since the click has already
        /// moved the map and placed the marker.
        /// </summary>
        private bool _LatitudeChangedFromRightClick = false;
        private bool _LongitudeChangedFromRightClick = false;
        /// <summary>
        /// Resolution the current zoom action is expected to end on; Navigator_ViewportChanged
        /// turns it into the slider percentage.
        /// </summary>
        private double _ExpectedNewResolution = 0;
        /// <summary>
        /// One-shot gate: zoom actions set it, and only the first viewport change afterwards is
        /// handled and clears it, so plain panning never moves the slider.
        /// </summary>
        private bool _AllowViewportChange = false;
        /// <summary>
        /// Measures the time since the last left press, to detect a double click within 300 ms.
        /// </summary>
        private readonly Stopwatch _Timer = new();
        /// <summary>
        /// Cleared by a slider-driven zoom, so the resulting viewport change does not write a
        /// rounded percentage back into the slider the user is moving.
        /// </summary>
        private bool _ChangeSliderpositionManually = true;
        /// <summary>
        /// Set before code writes the slider value, so ZoomSlider_ValueChanged ignores that one
        /// event instead of starting another zoom.
        /// </summary>
        private bool _SliderChangedManually = false;
        /// <summary>
        /// Navigator resolutions sorted ascending, finest first, which BinarySearch and the
        /// index-to-percentage math depend on; it is refilled in place so the field keeps one
        /// instance.
        /// </summary>
        private readonly List<double> _MapResolutions = [];

        #endregion === Fields ===

        public MapsControl()
        {
            // Do NOT set IsReadOnly here
        }

        #region === Events ===

        public event EventHandler? MapClosed;
        public event EventHandler? MapOpened;

        #endregion === Events ===

        #region === Dependency Properties ===

        public static readonly DependencyProperty MapIsVisibleProperty =
        DependencyProperty.Register(
            nameof(MapIsVisible),
            typeof(bool),
            typeof(MapsControl),
            new PropertyMetadata(true, MapIsVisiblePropertyChanged));

        /// <summary>
        /// CloseMap sets it false and OpenMap sets it true, each before raising its event, so
        /// handlers already see the new value.
        /// </summary>
        public bool MapIsVisible
        {
            get => (bool)GetValue(MapIsVisibleProperty);
            set => SetValue(MapIsVisibleProperty, value);
        }

        private static void MapIsVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool value && d is MapsControl control)
            {
            }
        }

        public static readonly DependencyProperty LongitudeProperty =
        DependencyProperty.Register(
            nameof(Longitude),
            typeof(double),
            typeof(MapsControl),
            new PropertyMetadata(11.074308336245046, LongitudePropertyChanged));

        public double Longitude
        {
            get => (double)GetValue(LongitudeProperty);
            set => SetValue(LongitudeProperty, value);
        }

        /// <summary>
        /// Rebuilds the world position from both current coordinates, not only the new one, then
        /// recenters and re-zooms without animation. A right click skips this because it has
        /// already placed the map and marker itself.
        /// </summary>
        private static void LongitudePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not double value) return;
            if (d is not MapsControl control) return;

            if (control._LongitudeChangedFromRightClick)
            {
                control._LongitudeChangedFromRightClick = false;
                return;
            }

            MPoint tempPos = SphericalMercator.FromLonLat(new MPoint(control.Longitude, control.Latitude));
            control._StartingPos = tempPos;
            control.RedrawFromScratch(false);
        }

        public static readonly DependencyProperty LatitudeProperty =
        DependencyProperty.Register(
            nameof(Latitude),
            typeof(double),
            typeof(MapsControl),
            new PropertyMetadata(48.876632931537124, LatitudePropertyChanged));

        public double Latitude
        {
            get => (double)GetValue(LatitudeProperty);
            set => SetValue(LatitudeProperty, value);
        }

        /// <summary>
        /// Works like the longitude callback but consumes the other flag, so the two property
        /// writes of a right click are skipped independently.
        /// </summary>
        private static void LatitudePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not double value) return;
            if (d is not MapsControl control) return;

            if (control._LatitudeChangedFromRightClick)
            {
                control._LatitudeChangedFromRightClick = false;
                return;
            }

            MPoint tempPos = SphericalMercator.FromLonLat(new MPoint(control.Longitude, control.Latitude));
            control._StartingPos = tempPos;
            control.RedrawFromScratch(false);
        }

        public static readonly DependencyProperty AllowCloseProperty =
        DependencyProperty.Register(
            nameof(AllowClose),
            typeof(bool),
            typeof(MapsControl),
            new PropertyMetadata(true, AllowClosePropertyChanged));

        public bool AllowClose
        {
            get => (bool)GetValue(AllowCloseProperty);
            set => SetValue(AllowCloseProperty, value);
        }

        /// <summary>
        /// Runs on any change. SetAllowCloseButton does nothing until the template has supplied the
        /// close button, so OnApplyTemplate calls it again.
        /// </summary>
        private static void AllowClosePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not bool value) return;
            if (d is not MapsControl control) return;

            control.SetAllowCloseButton();
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(
                nameof(IsReadOnly),
                typeof(bool),
                typeof(MapsControl),
                new PropertyMetadata(true, IsReadOnlyPropertyChanged));

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// Calls RegisterRightClick when the value becomes false and removes the handler when it
        /// becomes true; RegisterRightClick removes the handler before adding it, so repeated
        /// changes leave one subscription.
        /// </summary>
        private static void IsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not bool isReadOnly) return;
            if (d is not MapsControl control) return;

            if (isReadOnly)
                control._MapControl.MouseRightButtonDown -= control.MapControl_MouseRightButtonDown;
            else
                control.RegisterRightClick();
        }

        #endregion === Dependency Properties ===

        #region === TemplateParts ===

        /// <summary>
        /// Parts are looked up and wired first, so that SetAllowCloseButton and InitMap can reach
        /// the close button and the position text.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (GetTemplateChild("PART_ZoomInButton") is Button btnZoomIn)
            {
                _ZoomInButton = btnZoomIn;
                _ZoomInButton.Click += ZoomInButton_Click;
            }

            if (GetTemplateChild("PART_ZoomOutButton") is Button btnZoomOut)
            {
                _ZoomOutButton = btnZoomOut;
                _ZoomOutButton.Click += ZoomOutButton_Click;
            }

            if (GetTemplateChild("PART_CloseMapButton") is Button btnCloseMap)
            {
                _CloseMapButton = btnCloseMap;
                _CloseMapButton.Click += CloseMapButton_Click;
            }

            if (GetTemplateChild("PART_OpenMapButton") is Button btnOpenMap)
            {
                _OpenMapButton = btnOpenMap;
                _OpenMapButton.Click += OpenMapButton_Click;
            }

            if (GetTemplateChild("PART_ZoomSlider") is Slider sldZoom)
            {
                _ZoomSlider = sldZoom;
                _ZoomSlider.ValueChanged += ZoomSlider_ValueChanged;
            }

            if (GetTemplateChild("PART_LonLatTextBlock") is TextBlock txtLonLat)
            {
                _LonLatTextBlock = txtLonLat;
            }

            if (GetTemplateChild("PART_MapsContentControl") is ContentControl ctrMapsContent)
            {
                _MapsContentControl = ctrMapsContent;
                // Without this part the map is never shown, though InitMap still configures it.
                _MapsContentControl.Content = _MapControl;
                _MapsContentControl.SizeChanged += MapsContentControl_SizeChanged;
            }

            if (GetTemplateChild("PART_TopRightVisibilityGrid") is Grid grdTopRightVisibility)
            {
                _TopRightVisibilityGrid = grdTopRightVisibility;
            }

            SetAllowCloseButton(); // Init visible state
            InitMap();
        }

        #endregion === TemplateParts ===

        #region === Methods ===

        /// <summary>
        /// Adds the tile layer, a 200 ms wheel animation, the limiter and a dark background, then
        /// subscribes the input and viewport handlers; the first centering is left to
        /// Map_ViewportInitialized.
        /// </summary>
        private void InitMap()
        {
            Map? map = _MapControl?.Map;
            if (map == null) return;

            TileLayer tileLayer = OpenStreetMap.CreateTileLayer();
            map.Layers.Add(tileLayer, 0);

            map.Navigator.MouseWheelAnimation.Duration = 200;
            map.Navigator.Limiter = _ViewportLimiter;
            map.BackColor = Color.FromString("#252525");

            _MapControl.MouseLeftButtonDown += MapControl_MouseLeftButtonDown;
            _MapControl.Map.ViewportInitialized += Map_ViewportInitialized;
            _MapControl.Map.Navigator.ViewportChanged += Navigator_ViewportChanged;
            _MapControl.MouseWheel += MapControl_MouseWheel;

            // Register right-click only if editable
            if (!IsReadOnly)
            {
                RegisterRightClick();
            }

            // Converts the bound degrees to spherical-mercator meters, the coordinate system the
            // tile layer and navigator use.
            MPoint tempPos = new(Longitude, Latitude);
            _StartingPos = SphericalMercator.FromLonLat(tempPos);

            if (_LonLatTextBlock is not null)
            {
                _LonLatTextBlock.Text = $"Position: {System.Math.Round(Longitude, 2)} : {System.Math.Round(Latitude, 2)}";
            }
        }

        /// <summary>
        /// Called from both InitMap and the IsReadOnly callback, which can both run for the same
        /// control.
        /// </summary>
        private void RegisterRightClick()
        {
            // Ensure we don't double-register
            _MapControl.MouseRightButtonDown -= MapControl_MouseRightButtonDown;
            _MapControl.MouseRightButtonDown += MapControl_MouseRightButtonDown;
        }

        /// <summary>
        /// Converts the clicked screen point to world meters, flies there at the current resolution
        /// in 500 ms, replaces the marker and updates both coordinates, _StartingPos and the text.
        /// </summary>
        private void MapControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Set before the property writes below, whose callbacks would otherwise recenter and
            // rebuild the map a second time.
            _LatitudeChangedFromRightClick = true;
            _LongitudeChangedFromRightClick = true;

            Map? map = _MapControl.Map;

            // Get screen position
            System.Windows.Point screenPosition = e.GetPosition(_MapControl);

            // Convert to world position
            Navigator navigator = map.Navigator;
            Viewport viewport = navigator.Viewport;
            MPoint worldPosition = viewport.ScreenToWorld(new ScreenPosition(screenPosition.X, screenPosition.Y));

            // Convert to Lon/Lat
            MPoint lonLat = SphericalMercator.ToLonLat(worldPosition);

            // Move to the map position
            navigator.FlyTo(worldPosition, viewport.Resolution, 500);

            // Old markers are found by the layer name CreateLayer gives them, so only the new
            // marker remains.
            foreach (ILayer layer in map.Layers.FindLayer("Marker"))
                map.Layers.Remove(layer);

            map.Layers.Add(CreateLayer(worldPosition), 0);

            // These writes raise the coordinate callbacks, which consume the flags set above and
            // return early.
            Longitude = lonLat.X;
            Latitude = lonLat.Y;
            _LatitudeChangedFromRightClick = false;
            _LongitudeChangedFromRightClick = false;
            _StartingPos = worldPosition;

            if (_LonLatTextBlock is not null)
                _LonLatTextBlock.Text = $"Position: {System.Math.Round(Longitude, 2)} : {System.Math.Round(Latitude, 2)}";
        }

        private void MapsContentControl_SizeChanged(object? sender, SizeChangedEventArgs e)
        {
            if (_TopRightVisibilityGrid == null) return;

            // Below 230 pixels of width the grid is set Hidden, which keeps its layout space but
            // stops drawing it.
            if (e.NewSize.Width < 230)
                _TopRightVisibilityGrid.Visibility = Visibility.Hidden;
            else
                _TopRightVisibilityGrid.Visibility = Visibility.Visible;
        }

        private void CloseMapButton_Click(object? sender, RoutedEventArgs? e)
        {
            CloseMap();
        }

        private void OpenMapButton_Click(object? sender, RoutedEventArgs? e)
        {
            OpenMap();
        }

        private void ZoomOutButton_Click(object? sender, RoutedEventArgs? e)
        {
            ZoomOut();
        }

        private void ZoomInButton_Click(object? sender, RoutedEventArgs? e)
        {
            ZoomIn();
        }

        private void ZoomSlider_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double>? e)
        {
            if (_SliderChangedManually)
            {
                _SliderChangedManually = false;
                return;
            }

            // Opens the gate so the zoom's viewport change is consumed, and clears the flag so
            // that change leaves the slider where the user put it.
            _ChangeSliderpositionManually = false;
            _AllowViewportChange = true;
            ZoomTo(GetResolutionFromPercentage((int)e.NewValue));
        }

        /// <summary>
        /// Maps 0–100 linearly onto the ascending available list: for 10 entries, 70 gives
        /// round(0.7 × 9) = round(6.3) = 6, the seventh-finest resolution. Input outside 0–100 or
        /// an empty list yields 0.
        /// </summary>
        private double GetResolutionFromPercentage(int percentage)
        {
            List<double> resolutions = GetAvailableResolutions();
            if (resolutions == null || resolutions.Count == 0)
                return 0;

            if (percentage < 0 || percentage > 100)
                return 0;

            int index = (int)System.Math.Round((percentage / 100.0) * (resolutions.Count - 1));
            return resolutions[index];
        }

        /// <summary>
        /// Inverse of GetResolutionFromPercentage. For a value not in the list, BinarySearch
        /// returns a negative complement, and Abs(index) − 1 turns it into the insertion point.
        /// With [1, 2, 4, 8], 3 returns −3, giving index 2 and round(2 / 3 × 100) = 67. A value
        /// above the last entry gives an index equal to Count and a result over 100, which
        /// ChangeSliderPositionManually clamps.
        /// </summary>
        private int GetPercentageFromResolution(double resolution)
        {
            List<double> resolutions = GetAvailableResolutions();
            if (resolutions == null || resolutions.Count == 0)
                return 0;

            int index = resolutions.BinarySearch(resolution);
            if (index < 0)
                index = System.Math.Abs(index) - 1;

            return (int)System.Math.Round((index / (double)(resolutions.Count - 1)) * 100);
        }

        /// <summary>
        /// Without pan bounds, the shared sorted list itself is returned. Otherwise the list is cut
        /// so it ends at the resolution where the map fills the current viewport. For [1, 2, 4, 8,
        /// 16] and a limit of 10, the loop counts four entries and returns [1, 2, 4, 8, 10]. An
        /// exact match returns the entries up to and including it.
        /// </summary>
        private List<double> GetAvailableResolutions()
        {
            Navigator navigator = _MapControl.Map.Navigator;
            Viewport viewport = navigator.Viewport;
            var panBounds = navigator.PanBounds;
            if (panBounds == null) return _MapResolutions;

            double limiterMinResolution = CustomViewportLimiterKeepWithinExtent.
                CalculateResolutionAtWhichMapFillsViewport(viewport.Width, viewport.Height, panBounds);

            int optIndex = 0;
            if (_MapResolutions.Contains(limiterMinResolution))
            {
                return _MapResolutions.GetRange(0, _MapResolutions.IndexOf(limiterMinResolution) + 1);
            }
            else
            {
                foreach (double resolution in _MapResolutions)
                {
                    if (limiterMinResolution < resolution)
                        break;
                    optIndex++;
                }

                List<double> opt = _MapResolutions.GetRange(0, optIndex);
                opt.Add(limiterMinResolution);
                return opt;
            }
        }

        /// <summary>
        /// Records the expected level before the wheel zoom lands; a negative Delta is treated as
        /// zooming out.
        /// </summary>
        private void MapControl_MouseWheel(object? sender, MouseWheelEventArgs? e)
        {
            _AllowViewportChange = true;

            if (e.Delta < 0)
                SetAllegetNewResForZoomOut();
            else
                SetAllegetNewResForZoomIn();

            // Marking the routed event handled stops it from bubbling to ancestor elements.
            e.Handled = true;
        }

        /// <summary>
        /// Only the first change after a zoom action is handled. The slider is set from the
        /// expected target rather than the viewport's resolution, which may still be partway
        /// through the zoom animation when this first change arrives.
        /// </summary>
        private void Navigator_ViewportChanged(object? sender, ViewportChangedEventArgs e)
        {
            if (!_AllowViewportChange)
                return;

            _AllowViewportChange = false;

            if (_ChangeSliderpositionManually == false)
            {
                _ChangeSliderpositionManually = true;
            }
            else
            {
                int pos = GetPercentageFromResolution(_ExpectedNewResolution);
                ChangeSliderPositionManually(pos);
            }
        }

        /// <summary>
        /// Runs once the map viewport exists, so the first centering and zoom happen here rather
        /// than in InitMap.
        /// </summary>
        private void Map_ViewportInitialized(object? sender, System.EventArgs e)
        {
            RedrawFromScratch(false);
        }

        /// <summary>
        /// Detects a double click by timing. A first press, or one more than 300 ms after the timer
        /// started, only restarts the timer. A quick second press centers on the clicked point and
        /// steps to the largest navigator resolution below the current one: with levels 4, 8 and 16
        /// and a current 10, optRes becomes 8.
        /// </summary>
        private void MapControl_MouseLeftButtonDown(object? sender, MouseButtonEventArgs? e)
        {
            if (!_Timer.IsRunning || _Timer.ElapsedMilliseconds > 300)
            {
                _Timer.Restart();
                return;
            }

            System.Windows.Point screenPosition = e.GetPosition(_MapControl);
            Navigator navigator = _MapControl.Map.Navigator;
            Viewport viewport = navigator.Viewport;
            MPoint worldPosition = viewport.ScreenToWorld(new ScreenPosition(screenPosition.X, screenPosition.Y));

            if (navigator.Resolutions.Count == 0)
            {
                navigator.CenterOnAndZoomTo(worldPosition, 0, 200);
                return;
            }

            double res = navigator.Viewport.Resolution;
            double optRes = 0;
            foreach (double resolution in navigator.Resolutions)
                if (resolution < res && resolution > optRes)
                    optRes = resolution;

            _AllowViewportChange = true;
            _ExpectedNewResolution = optRes;
            navigator.CenterOnAndZoomTo(worldPosition, optRes, 200);
        }

        /// <summary>
        /// Names the layer Marker; RedrawFromScratch and the right-click handler use that name to
        /// find and remove the previous marker.
        /// </summary>
        public static ILayer CreateLayer(MPoint mPoint)
        {
            return new Layer("Marker")
            {
                DataSource = new MemoryProvider(CreateFeature(mPoint))
            };
        }

        /// <summary>
        /// Converts the Mapsui point to a NetTopologySuite geometry so a MemoryProvider can serve
        /// it as a single feature; the point stays in world meters.
        /// </summary>
        private static List<IFeature> CreateFeature(MPoint mPoint)
        {
            var point = Geometry.DefaultFactory.CreatePoint(mPoint.ToCoordinate());
            var pointFeature = new GeometryFeature(point);

            return [pointFeature];
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the space the button occupies in the layout.
        /// </summary>
        private void SetAllowCloseButton()
        {
            if (_CloseMapButton == null) return;

            if (AllowClose)
                _CloseMapButton.Visibility = Visibility.Visible;
            else
                _CloseMapButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Leaves the map itself as is; only the property and the event change.
        /// </summary>
        private void CloseMap()
        {
            MapIsVisible = false;
            MapClosed?.Invoke(this, EventArgs.Empty);
        }

        private void OpenMap()
        {
            MapIsVisible = true;
            MapOpened?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the gate and records the next finer level before the 100 ms animated zoom, so the
        /// viewport change it causes can update the slider.
        /// </summary>
        private void ZoomIn()
        {
            _AllowViewportChange = true;
            SetAllegetNewResForZoomIn();
            _MapControl.Map.Navigator.ZoomIn(100);
        }

        private void ZoomOut()
        {
            _AllowViewportChange = true;
            SetAllegetNewResForZoomOut();
            _MapControl.Map.Navigator.ZoomOut(100);
        }

        /// <summary>
        /// In the ascending list, zooming in steps to the previous, finer entry: with [1, 2, 4, 8]
        /// and a current 4 the expected value is 2, and at index 0 it stays on 1.
        /// </summary>
        private void SetAllegetNewResForZoomIn()
        {
            double curRes = _MapControl.Map.Navigator.Viewport.Resolution;
            List<double> resolutions = GetAvailableResolutions();
            if (resolutions.Count == 0) return;

            if (resolutions.Contains(curRes))
            {
                int idx = resolutions.IndexOf(curRes);
                if (idx > 0) idx--;
                if (idx >= resolutions.Count) idx = resolutions.Count - 1;
                _ExpectedNewResolution = resolutions[idx];
            }
            else
            {
                int idx = System.Math.Abs(resolutions.BinarySearch(curRes)) - 1;
                if (idx > 0) idx--;
                if (idx >= resolutions.Count) idx = resolutions.Count - 1;
                _ExpectedNewResolution = resolutions[idx];
            }
        }

        /// <summary>
        /// Zooming out steps to the next, coarser entry and is clamped to the last one: with [1, 2,
        /// 4, 8], 4 becomes 8 and 8 stays 8.
        /// </summary>
        private void SetAllegetNewResForZoomOut()
        {
            double curRes = _MapControl.Map.Navigator.Viewport.Resolution;
            List<double> resolutions = GetAvailableResolutions();
            if (resolutions.Count == 0) return;
            if (resolutions.Contains(curRes))
            {
                int idx = resolutions.IndexOf(curRes) + 1;
                if (idx >= resolutions.Count) idx = resolutions.Count - 1;
                _ExpectedNewResolution = resolutions[idx];
            }
            else
            {
                int optIndex = System.Math.Abs(resolutions.BinarySearch(curRes)) - 1;
                if (optIndex >= resolutions.Count) optIndex = resolutions.Count - 1;
                _ExpectedNewResolution = resolutions[optIndex];
            }
        }

        /// <summary>
        /// Used by the slider path; the target is stored as the expected value before the 100 ms
        /// zoom starts.
        /// </summary>
        private void ZoomTo(double resolution)
        {
            _AllowViewportChange = true;
            _ExpectedNewResolution = resolution;
            _MapControl.Map.Navigator.ZoomTo(resolution, 100);
        }

        /// <summary>
        /// The flag is set before the write because the slider raises ValueChanged synchronously
        /// inside it. Values outside 0–100 from GetPercentageFromResolution are clamped first.
        /// </summary>
        private void ChangeSliderPositionManually(int pos)
        {
            _SliderChangedManually = true;

            if (pos < 0) pos = 0;
            if (pos > 100) pos = 100;

            if (_ZoomSlider != null)
                Dispatcher.Invoke(() => _ZoomSlider.Value = pos);

            _SliderChangedManually = false;
        }

        /// <summary>
        /// Rebuilds the view around _StartingPos. It refreshes the sorted list, picks the
        /// fifth-finest level, replaces the marker and centers, either at once or in one 200 ms
        /// combined move. With 20 levels the loop stops on _MapResolutions[4]; with fewer than five
        /// the resolution stays 1.
        /// </summary>
        private void RedrawFromScratch(bool withAnimation)
        {
            Map? map = _MapControl?.Map;
            if (map == null)
                return;

            RefillResolutionsList();

            int count = 0;
            double resolution = 1;
            foreach (double res in _MapResolutions)
            {
                count++;
                if (count < 5)
                    continue;

                resolution = res;
                break;
            }
            _ExpectedNewResolution = resolution;

            foreach (ILayer layer in map.Layers.FindLayer("Marker"))
                map.Layers.Remove(layer);

            if (withAnimation == false)
            {
                map.Layers.Add(CreateLayer(_StartingPos), 0);
                // Only the first viewport change after this point is handled, and it updates the
                // slider from _ExpectedNewResolution.
                _AllowViewportChange = true;
                map.Navigator.ZoomTo(resolution, -1);
                map.Navigator.CenterOn(_StartingPos, -1);
            }
            else
            {
                map.Layers.Add(CreateLayer(_StartingPos), 0);
                _AllowViewportChange = true;
                map.Navigator.CenterOnAndZoomTo(_StartingPos, resolution, 200);
            }

            if (_LonLatTextBlock is not null)
            {
                _LonLatTextBlock.Text = $"Position: {System.Math.Round(Longitude, 2)} : {System.Math.Round(Latitude, 2)}";
            }

            // When the navigator offers no resolutions, the slider is placed at 70 directly.
            if (_MapResolutions.Count == 0)
                ChangeSliderPositionManually(70);
        }

        /// <summary>
        /// Copies the navigator's resolutions and sorts them ascending, then refills the existing
        /// list in place, because GetAvailableResolutions can return the field itself.
        /// </summary>
        private void RefillResolutionsList()
        {
            List<double> sortedResolutions = _MapControl.Map.Navigator.Resolutions.ToList();
            sortedResolutions.Sort();
            _MapResolutions.Clear();
            _MapResolutions.AddRange(sortedResolutions);
        }

        #endregion === Methods ===
    }
}
