/*
 * Hosts a Mapsui map with an OpenStreetMap tile layer inside a templated WPF control, and keeps a
 * zoom slider, zoom buttons, wheel and double-click zoom, and a right-click position marker in
 * step. OnApplyTemplate wires the named template parts and calls InitMap. The map's
 * ViewportInitialized event then triggers RedrawFromScratch, which loads the sorted resolution
 * list, places the marker at the starting position and zooms to a default level. Every zoom path
 * records the resolution it expects in _ExpectedNewResolution and sets _AllowViewportChange, so the next
 * viewport change moves the slider to the matching percentage. Paired flags stop the feedback
 * loops between the slider and the viewport, and between right-click and the Longitude/Latitude
 * property callbacks.
 */
using Mapsui;
using Mapsui.Extensions;
using Mapsui.Layers;
using Mapsui.Nts.Extensions;
using Mapsui.Projections;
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

namespace TorleLor.WPF.Controls
{
    /// <summary>
    /// Each part is optional: OnApplyTemplate looks them up by these names and leaves the matching
    /// field null when a part is absent.
    /// </summary>
    [TemplatePart(Name = "PART_ZoomInButton", Type = typeof(System.Windows.Controls.Button))]
    [TemplatePart(Name = "PART_ZoomOutButton", Type = typeof(System.Windows.Controls.Button))]
    [TemplatePart(Name = "PART_CloseMapButton", Type = typeof(System.Windows.Controls.Button))]
    [TemplatePart(Name = "PART_OpenMapButton", Type = typeof(System.Windows.Controls.Button))]
    [TemplatePart(Name = "PART_ZoomSlider", Type = typeof(System.Windows.Controls.Slider))]
    [TemplatePart(Name = "PART_LonLatTextBlock", Type = typeof(System.Windows.Controls.TextBlock))]
    [TemplatePart(Name = "PART_MapsContentControl", Type = typeof(System.Windows.Controls.ContentControl))]
    [TemplatePart(Name = "PART_TopRightVisibilityGrid", Type = typeof(System.Windows.Controls.Grid))]
    public class MapsControl : UserControl
    {
        /// <summary>
        /// Set only in OnApplyTemplate; every later use checks for null because the template may
        /// omit the part.
        /// </summary>
        private System.Windows.Controls.Button? _ZoomInButton;
        private System.Windows.Controls.Button? _ZoomOutButton;
        private System.Windows.Controls.Button? _CloseMapButton;
        private System.Windows.Controls.Button? _OpenMapButton;
        private System.Windows.Controls.Slider? _ZoomSlider;
        private System.Windows.Controls.TextBlock? _LonLatTextBlock;
        private System.Windows.Controls.ContentControl? _MapsContentControl;
        private System.Windows.Controls.Grid? _TopRightVisibilityGrid;

        /// <summary>
        /// Raised by CloseMap and OpenMap after MapIsVisible has been updated.
        /// </summary>
        public event EventHandler MapClosed;
        public event EventHandler MapOpened;

        public bool MapIsVisible
        {
            get => (bool)GetValue(MapIsVisibleProperty);
            set => SetValue(MapIsVisibleProperty, value);
        }
        public static readonly DependencyProperty MapIsVisibleProperty = DependencyProperty.Register(
            "MapIsVisible", typeof(bool), typeof(MapsControl), new PropertyMetadata(true, MapIsVisiblePropertyChanged));
        private static void MapIsVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not bool value) return;
            if (d as MapsControl == null) return;
        }

        public double Longitude
        {
            get => (double)GetValue(LongitudeProperty);
            set => SetValue(LongitudeProperty, value);
        }
        public static readonly DependencyProperty LongitudeProperty = DependencyProperty.Register(
            "Longitude", typeof(double), typeof(MapsControl), new PropertyMetadata(11.074308336245046, LongitudePropertyChanged));
        /// <summary>
        /// Runs only when the value actually changes. A right-click sets _LongitudeChangedFromRightClick
        /// before assigning Longitude, so that assignment is consumed here without a redraw. Any
        /// other change rebuilds the starting position from both current coordinates and redraws,
        /// which also resets the zoom to the default level.
        /// </summary>
        private static void LongitudePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not double value) return;
            if (d as MapsControl is not MapsControl mpc) return;
            if (mpc._LongitudeChangedFromRightClick)
            {
                mpc._LongitudeChangedFromRightClick = false;
                return;
            }
            // Longitude and latitude are projected to spherical-mercator world units, the
            // coordinate space the map and the marker use.
            MPoint newStartPos = SphericalMercator.FromLonLat(new MPoint(mpc.Longitude, mpc.Latitude));
            mpc._StartingPos = newStartPos;
            mpc.RedrawFromScratch(false);
        }

        public double Latitude
        {
            get => (double)GetValue(LatitudeProperty);
            set => SetValue(LatitudeProperty, value);
        }
        public static readonly DependencyProperty LatitudeProperty = DependencyProperty.Register(
            "Latitude", typeof(double), typeof(MapsControl), new PropertyMetadata(48.876632931537124, LatitudePropertyChanged));
        /// <summary>
        /// Mirror of LongitudePropertyChanged, using _LatitudeChangedFromRightClick, which the right-click
        /// handler sets for its Latitude assignment. Setting both coordinates from outside redraws
        /// twice, once per property.
        /// </summary>
        private static void LatitudePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not double value) return;
            if (d as MapsControl is not MapsControl mpc) return;
            if (mpc._LatitudeChangedFromRightClick)
            {
                mpc._LatitudeChangedFromRightClick = false;
                return;
            }
            MPoint newStartPos = SphericalMercator.FromLonLat(new MPoint(mpc.Longitude, mpc.Latitude));
            mpc._StartingPos = newStartPos;
            mpc.RedrawFromScratch(false);
        }

        public bool AllowClose
        {
            get => (bool)GetValue(AllowCloseProperty);
            set => SetValue(AllowCloseProperty, value);
        }
        public static readonly DependencyProperty AllowCloseProperty = DependencyProperty.Register(
            "AllowClose", typeof(bool), typeof(MapsControl), new PropertyMetadata(true, AllowClosePropertyChanged));
        /// <summary>
        /// Only updates the close button's visibility; before the template is applied the button is
        /// null, so OnApplyTemplate applies the value instead.
        /// </summary>
        private static void AllowClosePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not bool) return;
            if (d as MapsControl is not MapsControl c) return;
            c.SetAllowCloseButton();
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(MapsControl), new PropertyMetadata(true, IsReadOnlyPropertyChanged));
        private static void IsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not bool) return;
            if (d as MapsControl is not MapsControl c) return;
            c.RegisterRightClick();
        }

        /*
         * NOTES:
         *  .Map.Navigator.Resolutions holds every resolution that is availabled for the map
         *  .Map.Navigator.Viewport.Resolution gets the current resolution, the visible map is currently being drawn in
         */



        MPoint _StartingPos = new MPoint(1232786.36487850, 6253954.44933038); // center around Europe
        
        /// <summary>
        /// Created once with the control and placed into PART_MapsContentControl when the template
        /// is applied; all map work goes through its Map and Navigator.
        /// </summary>
        readonly Mapsui.UI.Wpf.MapControl _MapControl = new ();

        /// <summary>
        /// Assigned as the navigator's limiter in InitMap; its static helper also caps the
        /// resolution list in GetAvailableResolutions.
        /// </summary>
        CustomViewportLimiterKeepWithinExtent _ViewportLimiter = new ();

        /// <summary>
        /// Set together by a right-click; each is consumed by the callback of the coordinate it names
        /// so the click's own assignments don't trigger a redraw.
        /// </summary>
        bool _LatitudeChangedFromRightClick = false;
        bool _LongitudeChangedFromRightClick = false;

        /// <summary>
        /// _ExpectedNewResolution holds the resolution a pending zoom is expected to reach;
        /// _AllowViewportChange lets Navigator_ViewportChanged react to exactly one viewport change
        /// after a zoom action.
        /// </summary>
        double _ExpectedNewResolution = 0;
        bool _AllowViewportChange = false;

        /// <summary>
        /// Measures the time since the last restarting left click to detect a double-click within
        /// 300 ms.
        /// </summary>
        readonly Stopwatch _Timer = new ();

        /// <summary>
        /// _ChangeSliderpositionManually is false while a slider-driven zoom is pending, so the
        /// resulting viewport change doesn't move the slider again; _SliderChangedManually is true
        /// while code sets the slider, so its ValueChanged doesn't start another zoom.
        /// </summary>
        bool _ChangeSliderpositionManually = true;
        bool _SliderChangedManually = false;


        /// <summary>
        /// The navigator's resolutions sorted ascending, smallest (most detailed) first, filled by
        /// RefillResolutionsList and always the same list instance. BinarySearch and the
        /// early-break loops below rely on this order.
        /// </summary>
        readonly List<double> _MapResolutions = [];







        public MapsControl()
        {

        }

        

        /// <summary>
        /// Must run before the map works: it hooks up the template parts, puts _MapControl into the
        /// content control and calls InitMap. SetAllowCloseButton runs here because an AllowClose
        /// value set before this point could not reach the button yet.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Button? zoomInButton = Template.FindName("PART_ZoomInButton", this) as Button;
            if (zoomInButton != null)
            {
                _ZoomInButton = zoomInButton;
                _ZoomInButton.Click += ZoomInButton_Click;
            }
            Button? zoomOutButton = Template.FindName("PART_ZoomOutButton", this) as Button;
            if (zoomOutButton != null)
            {
                _ZoomOutButton = zoomOutButton;
                _ZoomOutButton.Click += ZoomOutButton_Click;
            }
            Button? closeMapButton = Template.FindName("PART_CloseMapButton", this) as Button;
            if (closeMapButton != null)
            {
                _CloseMapButton = closeMapButton;
                _CloseMapButton.Click += CloseMapButton_Click;
            }
            Button? openMapButton = Template.FindName("PART_OpenMapButton", this) as Button;
            if (openMapButton != null)
            {
                _OpenMapButton = openMapButton;
                _OpenMapButton.Click += OpenMapButton_Click;
            }
            Slider? zoomSlider = Template.FindName("PART_ZoomSlider", this) as Slider;
            if (zoomSlider != null)
            {
                _ZoomSlider = zoomSlider;
                _ZoomSlider.ValueChanged += ZoomSlider_ValueChanged;
            }
            TextBlock? lonLatTextBlock = Template.FindName("PART_LonLatTextBlock", this) as TextBlock;
            if (lonLatTextBlock != null)
            {
                _LonLatTextBlock = lonLatTextBlock;
            }
            ContentControl? materdataContentControl = Template.FindName("PART_MapsContentControl", this) as ContentControl;
            if (materdataContentControl != null)
            {
                _MapsContentControl = materdataContentControl;
                // Without this assignment the map control never enters the visual tree.
                _MapsContentControl.Content = _MapControl;
                _MapsContentControl.SizeChanged += MapsContentControl_SizeChanged;
            }
            Grid? topRightVisibilityGrid = Template.FindName("PART_TopRightVisibilityGrid", this) as Grid;
            if (topRightVisibilityGrid != null)
            {
                _TopRightVisibilityGrid = topRightVisibilityGrid;
            }


            SetAllowCloseButton();


            InitMap();
        }
        /// <summary>
        /// Adds the tile layer, the limiter and the input handlers, then derives the starting
        /// position from the current Longitude and Latitude. The view itself is positioned later,
        /// when ViewportInitialized fires.
        /// </summary>
        private void InitMap()
        {
            Map? map = _MapControl.Map;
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


            // IsReadOnly defaults to true, so right-click picking is registered here only when it
            // was set to false beforehand.
            if (!IsReadOnly) RegisterRightClick();


            // Start position where the map starts drawing
            MPoint posLonLat = new MPoint(Longitude, Latitude);
            _StartingPos = SphericalMercator.FromLonLat(posLonLat);

            if (_LonLatTextBlock != null) _LonLatTextBlock.Text = $"Position: {Math.Round(Longitude, 2)} : {Math.Round(Latitude, 2)}";
        }
        /// <summary>
        /// Removes the handler before adding it, so repeated calls leave exactly one subscription.
        /// </summary>
        private void RegisterRightClick()
        {
            _MapControl.MouseRightButtonDown -= MapControl_MouseRightButtonDown;
            _MapControl.MouseRightButtonDown += MapControl_MouseRightButtonDown;
        }

        /// <summary>
        /// Converts the click from screen pixels to world coordinates and then to
        /// longitude/latitude. It flies there over 500 ms at the current resolution and moves the
        /// single marker there.
        /// </summary>
        private void MapControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both flags must be set before Longitude and Latitude are assigned below. Their
            // property callbacks then skip the redraw that would otherwise re-center the map and
            // reset the zoom.
            _LatitudeChangedFromRightClick = true;
            _LongitudeChangedFromRightClick = true;
            Map map = _MapControl.Map;

            System.Windows.Point mouseScreenPosition = e.GetPosition(_MapControl);
            Navigator navigator = map.Navigator;
            Viewport viewport = navigator.Viewport;
            MPoint worldCoordinates = viewport.ScreenToWorld(new Mapsui.Manipulations.ScreenPosition(mouseScreenPosition.X, mouseScreenPosition.Y));
            MPoint lonLatCoordinates = SphericalMercator.ToLonLat(worldCoordinates);

            navigator.FlyTo(worldCoordinates, viewport.Resolution, 500);

            // Removing every layer named Marker keeps at most one marker on the map.
            foreach (var layer in map.Layers.FindLayer("Marker")) map.Layers.Remove(layer);
            map.Layers.Add(CreateLayer(worldCoordinates), 0);

            Longitude = lonLatCoordinates.X;
            Latitude = lonLatCoordinates.Y;
            // Assigned directly because the property callbacks that would normally set it were
            // suppressed.
            _StartingPos = worldCoordinates;

            if (_LonLatTextBlock != null) _LonLatTextBlock.Text = $"Position: {Math.Round(Longitude, 2)} : {Math.Round(Latitude, 2)}";
        }

        
        /// <summary>
        /// Collapses the top-right grid when the map area is narrower than 230 units; for example,
        /// 200 wide hides it and 300 shows it.
        /// </summary>
        private void MapsContentControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_TopRightVisibilityGrid == null) return;
            if (e.NewSize.Width < 230) _TopRightVisibilityGrid.Visibility = Visibility.Collapsed;
            else _TopRightVisibilityGrid.Visibility = Visibility.Visible;
        }
        private void CloseMapButton_Click(object sender, RoutedEventArgs e)
        {
            CloseMap();
        }
        private void OpenMapButton_Click(object sender, RoutedEventArgs e)
        {
            OpenMap();
        }
        private void ZoomOutButton_Click(object sender, RoutedEventArgs e)
        {
            ZoomOut();
        }
        private void ZoomInButton_Click(object sender, RoutedEventArgs e)
        {
            ZoomIn();
        }
        /// <summary>
        /// Ignores changes made by ChangeSliderPositionManually and otherwise zooms to the
        /// resolution for the slider's percentage. _ChangeSliderpositionManually is cleared so the
        /// viewport change caused by this zoom doesn't move the slider back.
        /// </summary>
        private void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_SliderChangedManually)
            {
                _SliderChangedManually = false;
                return;
            }
            _ChangeSliderpositionManually = false;
            _AllowViewportChange = true;
            // The slider value is truncated to an int, so 69.8 becomes 69.
            ZoomTo(GetResolutionFromPercentage((int)e.NewValue));
        }

        
        /// <summary>
        /// Maps 0–100 linearly onto the available resolution indices. With 5 resolutions, 50 gives
        /// index round(0.5 × 4) = 2, and 0 gives the smallest resolution. Out-of-range or empty
        /// input returns 0. Math.Round rounds halves to even, so with 3 resolutions 25 gives
        /// round(0.5) = 0.
        /// </summary>
        private double GetResolutionFromPercentage(int percentage)
        {
            List<double> resolutions = GetAvailableResolutions();

            if (resolutions == null || resolutions.Count == 0) return 0;
            if (percentage < 0 || percentage > 100) return 0;

            var index = (int)Math.Round((percentage / 100.0) * (resolutions.Count - 1));

            return resolutions[index];
        }
        /// <summary>
        /// Inverse of GetResolutionFromPercentage. For a resolution not in the list, BinarySearch
        /// returns the complement of its insertion index, and Math.Abs(index) - 1 recovers that
        /// index. Example: list [1, 2, 4, 8] and resolution 3 give -3, then index 2, then round(2 /
        /// 3 × 100) = 67. A value above every entry yields index Count and so more than 100 (9
        /// gives 133), which ChangeSliderPositionManually clamps.
        /// </summary>
        private int GetPercentageFromResolution(double resolution)
        {
            List<double> resolutions = GetAvailableResolutions();
            if (resolutions == null || resolutions.Count == 0) return 0;

            int index = resolutions.BinarySearch(resolution);
            if (index < 0) index = Math.Abs(index) - 1;

            return (int)Math.Round((double)index / (resolutions.Count - 1) * 100);
        }

        
        
        /// <summary>
        /// Limits the sorted resolutions by the value the limiter helper computes from the viewport
        /// size and pan bounds; without pan bounds the full list is returned. If that maximum is
        /// itself in the list, the entries up to and including it are returned. Otherwise every entry up to
        /// it is kept and the maximum is appended. Example: [1, 2, 4, 8, 16] with a maximum of 6
        /// gives [1, 2, 4, 6], and with a maximum of 4 gives [1, 2, 4].
        /// </summary>
        private List<double> GetAvailableResolutions()
        {
            Navigator navigator = _MapControl.Map.Navigator;
            Viewport viewport = navigator.Viewport;
            MRect? extent = navigator.PanBounds;
            if (extent == null) return _MapResolutions;


            double maxResolution = CustomViewportLimiterKeepWithinExtent.CalculateResolutionAtWhichMapFillsViewport(viewport.Width, viewport.Height, extent);
            
            int count = 0;
            if (_MapResolutions.Contains(maxResolution))
                return _MapResolutions.GetRange(0, _MapResolutions.IndexOf(maxResolution) + 1);
            else
            {
                // The early break relies on the ascending order of _MapResolutions.
                foreach (double res in _MapResolutions)
                {
                    if (maxResolution < res)
                    {
                        break;
                    }
                    count++;
                }
                List<double> result = _MapResolutions.GetRange(0, count);
                result.Add(maxResolution);
                return result;
            }
        }


        /// <summary>
        /// Only records the expected resolution; a negative Delta (wheel rolled toward the user)
        /// counts as zoom out. Marking the event handled stops it from bubbling to ancestor
        /// elements.
        /// </summary>
        private void MapControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            _AllowViewportChange = true;
            if (e.Delta < 0) SetAllegetNewResForZoomOut();
            else SetAllegetNewResForZoomIn();
            e.Handled = true;
        }
        /// <summary>
        /// Handles only the first viewport change after a zoom action, then clears the gate. For a
        /// slider-driven zoom it only re-arms _ChangeSliderpositionManually, since the slider is
        /// already in place. For every other zoom it moves the slider to the percentage of
        /// _ExpectedNewResolution.
        /// </summary>
        private void Navigator_ViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            if (!_AllowViewportChange) return;
            _AllowViewportChange = false;

            if (!_ChangeSliderpositionManually)
            {
                _ChangeSliderpositionManually = true;
                return;
            }
            var percentage = GetPercentageFromResolution(_ExpectedNewResolution);
            ChangeSliderPositionManually(percentage);
        }
        /// <summary>
        /// Fires once the viewport has a size, so the resolution list and default zoom can be set
        /// up then.
        /// </summary>
        private void Map_ViewportInitialized(object sender, EventArgs e)
        {
            RedrawFromScratch(false);
        }
        /// <summary>
        /// Treats a left click within 300 ms of the last timer restart as a double-click; any other
        /// click only restarts the timer.
        /// </summary>
        private void MapControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!_Timer.IsRunning || _Timer.ElapsedMilliseconds > 300)
            {
                _Timer.Restart();
                return;
            }
            System.Windows.Point mouseScreenPosition = e.GetPosition(_MapControl);

            Navigator navigator = _MapControl.Map.Navigator;
            Viewport viewport = navigator.Viewport;
            MPoint worldCoordinates = viewport.ScreenToWorld(new Mapsui.Manipulations.ScreenPosition(mouseScreenPosition.X, mouseScreenPosition.Y));
            if (navigator.Resolutions.Count == 0)
            {
                navigator.CenterOnAndZoomTo(worldCoordinates, 0, 200);
                return;
            }


            // Picks the largest resolution below the current one, the next more detailed step:
            // with [1, 2, 4, 8] and current 4 it picks 2. At the smallest resolution nothing
            // qualifies and nextFinerResolution stays 0.
            double currentResolution = navigator.Viewport.Resolution;
            double nextFinerResolution = 0;
            foreach (double d in navigator.Resolutions)
                if (d < currentResolution && d > nextFinerResolution) nextFinerResolution = d;

            // Recording the target lets Navigator_ViewportChanged move the slider to match.
            _AllowViewportChange = true;
            _ExpectedNewResolution = nextFinerResolution;
            navigator.CenterOnAndZoomTo(worldCoordinates, nextFinerResolution, 200);
        }


        /// <summary>
        /// Builds a layer named Marker holding one point feature at the given world position. That
        /// name is what the redraw and right-click paths search for when removing old markers.
        /// </summary>
        public static ILayer CreateLayer(MPoint mPoint)
        {
            return new Layer("Marker")
            {
                DataSource = new Mapsui.Providers.MemoryProvider(CreateFeature(mPoint)),
            };
        }
        private static List<IFeature> CreateFeature(MPoint mPoint)
        {
            var point = Geometry.DefaultFactory.CreatePoint(mPoint.ToCoordinate());

            var pointFeature = new Mapsui.Nts.GeometryFeature(point);

            return [pointFeature];
        }

        private void SetAllowCloseButton()
        {
            if (_CloseMapButton == null) return;
            if (AllowClose) _CloseMapButton.Visibility = Visibility.Visible;
            else _CloseMapButton.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Sets MapIsVisible before raising MapClosed, so handlers read the new value.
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
        /// The target is computed before the navigator zooms, so it is based on the resolution from
        /// before the zoom.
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
        /// When the current resolution is in the available list, picks the next smaller entry,
        /// staying at the first entry when already there. Otherwise the BinarySearch complement is
        /// turned into an index with Math.Abs and clamped to the list.
        /// </summary>
        private void SetAllegetNewResForZoomIn()
        {
            double currentResolution = _MapControl.Map.Navigator.Viewport.Resolution;
            var resolutionsList = GetAvailableResolutions();
            
            if (resolutionsList.Contains(currentResolution))
            {
                int ind = resolutionsList.IndexOf(currentResolution);
                if (ind > 0) ind--;
                if (ind >= resolutionsList.Count) ind = resolutionsList.Count - 1;
                _ExpectedNewResolution = resolutionsList[ind];
                return;
            }
            else
            {
                int ind = Math.Abs(resolutionsList.BinarySearch(currentResolution)) - 1;
                if (ind > 0) ind--;
                if (ind >= resolutionsList.Count) ind = resolutionsList.Count - 1;
                _ExpectedNewResolution = resolutionsList[ind];
            }
        }
        /// <summary>
        /// When the current resolution is in the list, picks the next larger entry, clamped to the
        /// last one; [1, 2, 4, 8] at 8 stays at 8. Otherwise the BinarySearch complement becomes an
        /// index through Math.Abs and is clamped to the list.
        /// </summary>
        private void SetAllegetNewResForZoomOut()
        {
            double currentResolution = _MapControl.Map.Navigator.Viewport.Resolution;
            List<double> resolutionsList = GetAvailableResolutions();

            if (resolutionsList.Contains(currentResolution))
            {
                int ind = resolutionsList.IndexOf(currentResolution) + 1;
                if (ind >= resolutionsList.Count) ind = resolutionsList.Count - 1;
                _ExpectedNewResolution = resolutionsList[ind];
            }
            else
            {
                int ind = Math.Abs(resolutionsList.BinarySearch(currentResolution)) - 1;
                if (ind >= resolutionsList.Count) ind = resolutionsList.Count - 1;
                _ExpectedNewResolution = resolutionsList[ind];
            }
        }
        
        
        /// <summary>
        /// Sets the gate and the target together, so the resulting viewport change is matched to
        /// this resolution.
        /// </summary>
        private void ZoomTo(double resolution)
        {
            _AllowViewportChange = true;
            _ExpectedNewResolution = resolution;
            _MapControl.Map.Navigator.ZoomTo(resolution, 100);
        }
        /// <summary>
        /// Sets _SliderChangedManually first, so the ValueChanged fired by this assignment is
        /// ignored and doesn't start another zoom. Values are clamped to 0–100, so 133 becomes 100.
        /// Dispatcher.Invoke runs the assignment on the control's UI thread.
        /// </summary>
        private void ChangeSliderPositionManually(int pos)
        {
            _SliderChangedManually = true;
            if (pos < 0) pos = 0;
            if (pos > 100) pos = 100;
            if (_ZoomSlider != null) Dispatcher.Invoke(() => { if (_ZoomSlider.Value != pos) _ZoomSlider.Value = pos; else _SliderChangedManually = false; });
        }




        /// <summary>
        /// First removes all markers, then draws them again
        /// </summary>
        private void RedrawFromScratch(bool withAnimation)
        {
            // Besides redrawing the marker at _StartingPos, this reloads the resolution list and
            // resets the zoom to a default level.
            Map map = _MapControl.Map;
            if (map == null) return;
            RefillResolutionsList();


            // The default is the fifth-smallest resolution (index 4): with [1, 2, 4, 8, 16, 32] it
            // is 16, and with fewer than five entries it stays 1.
            int count = 0;
            double normalResolution = 1;
            foreach (double d in _MapResolutions)
            {
                count++;
                if (count < 5) continue;
                normalResolution = d;
                break;
            }
            // Set as the target so the viewport change below places the slider at that
            // resolution's percentage.
            _ExpectedNewResolution = normalResolution;
            


            foreach (var layer in map.Layers.FindLayer("Marker")) map.Layers.Remove(layer);


            if (!withAnimation)
            {
                map.Layers.Add(CreateLayer(_StartingPos), 0);
                _AllowViewportChange = true;
                map.Navigator.ZoomTo(normalResolution, -1);
                map.Navigator.CenterOn(_StartingPos, -1);
            }
            else
            {
                map.Layers.Add(CreateLayer(_StartingPos), 0);
                _AllowViewportChange = true;
                map.Navigator.CenterOnAndZoomTo(_StartingPos, normalResolution, 200);
            }


            if (_LonLatTextBlock != null) _LonLatTextBlock.Text = $"Position: {Math.Round(Longitude, 2)} : {Math.Round(Latitude, 2)}";
            // With no resolutions there is nothing to map, so the slider is set to 70.
            if (_MapResolutions.Count == 0) ChangeSliderPositionManually(70);
        }
        
        
        /// <summary>
        /// Copies and sorts the navigator's resolutions ascending. Clearing and refilling keeps the
        /// readonly list instance that GetAvailableResolutions may return.
        /// </summary>
        private void RefillResolutionsList()
        {
            List<double> resolutions = [.. _MapControl.Map.Navigator.Resolutions];
            resolutions.Sort();
            _MapResolutions.Clear();
            _MapResolutions.AddRange(resolutions);
        }
    }
}
