/*
 * Hosts a ScottPlot WpfPlot that draws the signals given in DataSources, lists them in a side
 * DataGrid and handles mouse work on the plot. Moving the mouse moves a hover line and the signal
 * markers. A left click pins a crosshair that holds the markers in place. A right-drag draws a red
 * span and zooms the X axis to it when the button is released, the wheel zooms horizontally and a
 * double-click autoscales. OnApplyTemplate picks up the template parts and must run before
 * DataSources changes take effect. The _PlotBeingDragged and _WasDoubleClick flags are shared
 * between the move, double-click and button-up handlers, so a drag or double-click is not also
 * taken as a click.
 */
using ScottPlot;
using ScottPlot.Hatches;
using ScottPlot.Plottables;
using ScottPlot.WPF;
using SiMon_Classes;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Utility;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorleLor.Client.Library.Controls
{
	[TemplatePart(Name = "PART_ItemsControl", Type = typeof(ItemsControl))]
	[TemplatePart(Name = "PART_SideMenu", Type = typeof(MahApps.Metro.Controls.HamburgerMenu))]
	[TemplatePart(Name = "PART_WpfPlot", Type = typeof(WpfPlot))]
	[TemplatePart(Name = "PART_GridSplitter", Type = typeof(GridSplitter))]
	[TemplatePart(Name = "PART_DataGrid", Type = typeof(DataGrid))]
	public class WpfDiagramControl : UserControl
	{
		/// <summary>
		/// A DataSources value set before the template is applied is read by OnApplyTemplate; later
		/// assignments go through DataSourcesPropertyChanged.
		/// </summary>
		public static readonly DependencyProperty DataSourcesProperty = DependencyProperty.Register(nameof(DataSources), typeof(List<ScottPlotData>), typeof(WpfDiagramControl), new PropertyMetadata(new List<ScottPlotData>(), DataSourcesPropertyChanged));
		public static readonly DependencyProperty DiagramNameProperty = DependencyProperty.Register(nameof(DiagramName), typeof(string), typeof(WpfDiagramControl), new PropertyMetadata("Diagram", NamePropertyChanged));
		public static readonly DependencyProperty LegendVisibleProperty = DependencyProperty.Register(nameof(LegendVisible), typeof(bool), typeof(WpfDiagramControl), new PropertyMetadata(true, LegendVisiblePropertyChanged));
		public static readonly DependencyProperty ShowNameProperty = DependencyProperty.Register(nameof(ShowName), typeof(bool), typeof(WpfDiagramControl), new PropertyMetadata(true, ShowNamePropertyChanged));
		public static readonly DependencyProperty ShowSidePanelProperty = DependencyProperty.Register(nameof(ShowSidePanel), typeof(bool), typeof(WpfDiagramControl), new PropertyMetadata(true, ShowSidePanelPropertyChanged));
		/// <summary>
		/// Starts as a standalone plot so members can be used before the template is applied;
		/// OnApplyTemplate replaces it with PART_WpfPlot when the template has one.
		/// </summary>
		private WpfPlot _WpfPlot = new WpfPlot();
		private DataGrid _DataGrid;
		private GridSplitter _GridSplitter;
		/// <summary>
		/// Set by MouseMove while the left button is down, so the following left release is taken
		/// as the end of a pan, not a click.
		/// </summary>
		private bool _PlotBeingDragged = false;
		/// <summary>
		/// Plot coordinates of the last right-button press; the first right-drag move uses it as
		/// the span anchor and then sets it to null.
		/// </summary>
		private Coordinates? _FirstRightClickPosition = null;
		private HorizontalSpan _HorizontalSpan = null;
		/// <summary>
		/// Assigned by InitialSetup through its ref parameter, so it stays null until
		/// OnApplyTemplate has run.
		/// </summary>
		private VerticalLine _HighlightingLine = null;
		/// <summary>
		/// While set, hover and MouseMove keep the markers at its position instead of following the
		/// mouse.
		/// </summary>
		private Crosshair _StaticHighlightingLine = null;
		/// <summary>
		/// Lets DataSourcesPropertyChanged ignore changes made before OnApplyTemplate has read
		/// DataSources.
		/// </summary>
		private bool _InitialLoadDone = false;
		private ObservableCollection<SignalContainer> _Signals = new ObservableCollection<SignalContainer>();
		private bool _WasDoubleClick = false;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (Template.FindName("PART_WpfPlot", this) is WpfPlot wpfPlot)
			{
				_WpfPlot = wpfPlot;
				_WpfPlot.MouseDoubleClick += WpfPlot_MouseDoubleClick;
				_WpfPlot.PreviewMouseWheel += WpfPlot_PreviewMouseWheel;
				_WpfPlot.MouseMove += WpfPlot_MouseMove;
				_WpfPlot.MouseUp += WpfPlot_MouseUp;
				_WpfPlot.MouseLeftButtonUp += WpfPlot_MouseLeftButtonUp;
				_WpfPlot.PreviewMouseRightButtonDown += WpfPlot_PreviewMouseRightButtonDown;
				_WpfPlot.Refresh();
			}

			if (Template.FindName("PART_GridSplitter", this) is GridSplitter gridSplitter)
			{
				_GridSplitter = gridSplitter;
				if (!ShowSidePanel)
					_GridSplitter.Visibility = Visibility.Collapsed;
			}

			if (Template.FindName("PART_DataGrid", this) is DataGrid datagrid)
			{
				_DataGrid = datagrid;
				if (!ShowSidePanel)
					_DataGrid.Visibility = Visibility.Collapsed;
				_DataGrid.ItemsSource = _Signals;
			}

			// With no data, a background placeholder text is shown instead.
			if (!DataSources.IsNullOrEmpty())
				SetSignalsFromScottPlotData(DataSources);
			else
				TryAddEmptyAnnotation();

			ScottPlotUtilityProvider.InitialSetup(_WpfPlot.Plot, _WpfPlot.UserInputProcessor, LegendVisible, ShowName, DiagramName, ref _HighlightingLine);
			SetMenuDefault();
			_InitialLoadDone = true;
		}

		private void WpfPlot_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// MouseUp fires for every button, so releases that did not follow a right-drag stop
			// here.
			if (_HorizontalSpan is null)
				return;

			// X1 is the anchor and X2 follows the mouse, so dragging left gives X2 < X1; an anchor
			// of 10 dragged to 4 still sets limits 4..10.
			double x1 = Math.Min(_HorizontalSpan.X1, _HorizontalSpan.X2);
			double x2 = Math.Max(_HorizontalSpan.X1, _HorizontalSpan.X2);

			_WpfPlot.Plot.Axes.SetLimitsX(x1, x2);
			_WpfPlot.Plot.Remove(_HorizontalSpan);
			_HorizontalSpan = null;

			RefreshPlot();
		}

		private void WpfPlot_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			Plot plot = _WpfPlot.Plot;
			// GetPosition returns device-independent units; multiplying by DisplayScale gives the
			// pixel values that GetCoordinates expects.
			Coordinates mouseLocation = plot.GetCoordinates(
				(float)e.GetPosition(_WpfPlot).X * _WpfPlot.DisplayScale,
				(float)e.GetPosition(_WpfPlot).Y * _WpfPlot.DisplayScale,
				plot.Axes.Bottom,
				plot.Axes.Left);
			_FirstRightClickPosition = mouseLocation;

			// The menu is rebuilt on each right press. "Remove" is offered only within 1% of the
			// bottom axis width of the pinned line: with a width of 200 the press must land within
			// 2 units of its X.
			if (_StaticHighlightingLine is null)
			{
				SetMenuDefault();
			}
			else if (!(Math.Abs(mouseLocation.X - _StaticHighlightingLine.VerticalLine.X) <= _WpfPlot.Plot.Axes.Bottom.Width / 100))
			{
				SetMenuDefault();
			}
			else
				SetMenuStaticHighlightLine();
		}

		private void WpfPlot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The release that ends a pan, or the one that comes after a double-click, only clears
			// the flags, so it neither pins nor removes a line.
			if (_PlotBeingDragged || _WasDoubleClick)
			{
				_WasDoubleClick = false;
				_PlotBeingDragged = false;
				return;
			}

			Plot plot = _WpfPlot.Plot;

			// Any pinned line is removed first. A Hand cursor means MouseMove found the mouse near
			// that line, so the click just unpins it; anywhere else a new line is pinned at the
			// click.
			RemoveStaticHighlightingLine();
			if (Cursor != Cursors.Hand)
			{
				Coordinates mouseLocation = plot.GetCoordinates(
										(float)e.GetPosition(_WpfPlot).X * _WpfPlot.DisplayScale,
										(float)e.GetPosition(_WpfPlot).Y * _WpfPlot.DisplayScale,
										plot.Axes.Bottom,
										plot.Axes.Left);

				ScottPlotUtilityProvider.MoveMarker(mouseLocation, _Signals, plot);
				_StaticHighlightingLine = ScottPlotUtilityProvider.CreateStaticHighlightLine(mouseLocation, plot);
				Cursor = Cursors.Hand;
				SetMenuStaticHighlightLine();
				if (_HighlightingLine is not null)
					_HighlightingLine.Position = mouseLocation.X;
			}
			else
				Cursor = Cursors.Arrow;
			RefreshPlot();
			_WasDoubleClick = false;
			_PlotBeingDragged = false;
		}

		public event MouseEventHandler MouseMoved;

		private void WpfPlot_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
				_PlotBeingDragged = true;

			Plot plot = _WpfPlot.Plot;
			Coordinates mouseLocation = plot.GetCoordinates(
										(float)e.GetPosition(_WpfPlot).X * _WpfPlot.DisplayScale,
										(float)e.GetPosition(_WpfPlot).Y * _WpfPlot.DisplayScale,
										plot.Axes.Bottom,
										plot.Axes.Left);

			Coordinates markerLocation = mouseLocation;

			// Markers stay at the pinned crosshair, and the cursor turns to Hand near it as a hint
			// that a click will remove it.
			if (_StaticHighlightingLine != null)
			{
				markerLocation = _StaticHighlightingLine.Position;

				if (Math.Abs(mouseLocation.X - _StaticHighlightingLine.VerticalLine.X) <= _WpfPlot.Plot.Axes.Bottom.Width / 100)
					Cursor = Cursors.Hand;
				else
					Cursor = Cursors.Arrow;
			}
			else
			{
				Cursor = Cursors.Arrow;
				// Raised only when nothing is pinned, so other code can pass the event on to
				// MoveMarker(MouseEventArgs).
				MouseMoved?.Invoke(this, e);
			}

			if (_HighlightingLine is not null)
			{
				_HighlightingLine.Position = markerLocation.X;

				_HighlightingLine.Text = ScottPlotUtilityProvider.GetDateTimeFromDouble(markerLocation.X, _WpfPlot.Plot).ToString();
			}

			// Right-drag moves build or extend the zoom span; see HandleRightClickPan.
			if (e.RightButton == MouseButtonState.Pressed)
				HandleRightClickPan(mouseLocation);

			ScottPlotUtilityProvider.MoveMarker(markerLocation, _Signals, plot);

			RefreshPlot();
		}

		public void MoveMarker(Coordinates coordinates)
		{
			ScottPlotUtilityProvider.MoveMarker(coordinates, _Signals, _WpfPlot.Plot);
			RefreshPlot();
		}

		/// <summary>
		/// Handles the same hover update as MouseMove for outside callers, but without cursor or
		/// pan handling, and does nothing while a crosshair is pinned.
		/// </summary>
		public void MoveMarker(MouseEventArgs e)
		{
			if (_StaticHighlightingLine != null)
				return;

			Plot plot = _WpfPlot.Plot;
			Coordinates mouseLocation = plot.GetCoordinates(
										(float)e.GetPosition(_WpfPlot).X * _WpfPlot.DisplayScale,
										(float)e.GetPosition(_WpfPlot).Y * _WpfPlot.DisplayScale,
										plot.Axes.Bottom,
										plot.Axes.Left);

			Coordinates markerLocation = mouseLocation;

			if (_HighlightingLine is not null)
			{
				_HighlightingLine.Position = markerLocation.X;
				_HighlightingLine.Text = ScottPlotUtilityProvider.GetDateTimeFromDouble(markerLocation.X, _WpfPlot.Plot).ToString();
			}

			ScottPlotUtilityProvider.MoveMarker(markerLocation, _Signals, _WpfPlot.Plot);

			RefreshPlot();
		}

		private void WpfPlot_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			var position = e.MouseDevice.GetPosition(_WpfPlot);

			// Zooms in or out by 10% around the cursor pixel on X only; a Y factor of 1 leaves the
			// vertical range as it is.
			if (e.Delta > 0)
				_WpfPlot.Plot.Axes.Zoom(new Pixel(position.X * _WpfPlot.DisplayScale, position.Y * _WpfPlot.DisplayScale), 1.1, 1);
			else
				_WpfPlot.Plot.Axes.Zoom(new Pixel(position.X * _WpfPlot.DisplayScale, position.Y * _WpfPlot.DisplayScale), 0.9, 1);

			RefreshPlot();
			// Marking the preview event handled keeps the wheel from reaching later handlers.
			e.Handled = true;
		}

		private void WpfPlot_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// A double right-click returns here and leaves the view as it is.
			if (e.RightButton == MouseButtonState.Pressed)
				return;
			// Input processing is paused while the view is reset and enabled again afterwards.
			_WpfPlot.UserInputProcessor.Disable();
			RemoveStaticHighlightingLine();
			AutoScalePlot();
			RefreshPlot();
			_WpfPlot.UserInputProcessor.Enable();
			// Tells the left-button release that follows the double-click to do nothing.
			_WasDoubleClick = true;
		}

		private void AutoScalePlot()
		{
			// The hover line is hidden during autoscale so its position does not stretch the
			// computed limits.
			if (_HighlightingLine is not null)
				_HighlightingLine.IsVisible = false;
			ScottPlotUtilityProvider.AutoScalePlot(_WpfPlot.Plot);
			if (_HighlightingLine is not null)
				_HighlightingLine.IsVisible = true;
		}

		private void HandleRightClickPan(Coordinates mouseLocation)
		{
			// The first move after a right press creates the span from the anchor to the mouse and
			// clears the anchor; later moves only drag X2 until MouseUp uses and removes the span.
			if (_FirstRightClickPosition is not null)
			{
				_HorizontalSpan = _WpfPlot.Plot.Add.HorizontalSpan(_FirstRightClickPosition.Value.X, mouseLocation.X);
				_HorizontalSpan.FillHatch = new Striped();
				_HorizontalSpan.FillHatchColor = Colors.Red;
				_FirstRightClickPosition = null;
				return;
			}

			if (_HorizontalSpan is null)
				return;

			_HorizontalSpan.X2 = mouseLocation.X;

			RefreshPlot();
		}

		private void RefreshPlot(bool refreshMenu = false)
		{
			if (refreshMenu)
				SetMenuDefault();
			_WpfPlot.Refresh();
		}

		private void SetMenuDefault()
		{
			if (_WpfPlot.Menu is null)
				return;

			// Labels are taken from the property values when the menu is built; toggling a
			// property does not rebuild it, which happens on the next right press.
			_WpfPlot.Menu.Clear();

			_WpfPlot.Menu.Add(ShowName ? "Hide name" : "Show name", wpfPlot =>
			{
				ShowName = !ShowName;
			});

			_WpfPlot.Menu.Add(LegendVisible ? "Hide legend" : "Show legend", wpfPlot =>
			{
				LegendVisible = !LegendVisible;
			});

			_WpfPlot.Menu.Add(ShowSidePanel ? "Hide side panel" : "Show side panel", wpfPlot =>
			{
				ShowSidePanel = !ShowSidePanel;
			});

			_WpfPlot.Menu.AddSeparator();

			_WpfPlot.Menu.Add("Refresh", wpfPlot =>
			{
				AutoScalePlot();
				RefreshPlot();
			});

			_WpfPlot.Menu.Add("Clear", wpfPlot =>
			{
				FullClearDiagram();
			});

			_WpfPlot.Menu.AddSeparator();

			_WpfPlot.Menu.Add("Export to CSV", wpfPlot =>
			{
                ScottPlotWpfUtilityProvider.SaveToCSV(_Signals.ToList());
            });

			_WpfPlot.Menu.Add("Copy to clipboard", ScottPlot.WPF.WpfPlotMenu.CopyImageToClipboard);
		}

		private void RemoveStaticHighlightingLine()
		{
			Plot plot = _WpfPlot.Plot;
			// Every HorizontalSpan on the plot is removed along with the pinned crosshair; this
			// does not refresh the plot.
			plot.PlottableList.RemoveAll(x => x is HorizontalSpan);

			if (_StaticHighlightingLine is not null)
				plot.PlottableList.Remove(_StaticHighlightingLine);
			_StaticHighlightingLine = null;
		}

		private void SetMenuStaticHighlightLine()
		{
			if (_WpfPlot.Menu is null)
				return;

			_WpfPlot.Menu.Clear();

			_WpfPlot.Menu.Add("Remove", wpfPlot =>
			{
				RemoveStaticHighlightingLine();
			});
		}

		private void TryAddEmptyAnnotation()
		{
			// Skips when any Annotation is already on the plot; DataSourcesPropertyChanged removes
			// Annotations once data arrives.
			if (_WpfPlot.Plot.PlottableList.Any(x => x is Annotation))
				return;

			_WpfPlot.Plot.Add.BackgroundText("Empty", "Try to add data to visualize");
		}

		public void FullClearDiagram()
		{
			ClearPlot();
			AutoScalePlot();
			// The list is cleared in place, so DataSourcesPropertyChanged does not fire for this.
			DataSources.Clear();
			TryAddEmptyAnnotation();
			RefreshPlot();
		}

		private void ClearPlot()
		{
			// Only SignalXY, Marker and Text plottables are removed; the hover line and any pinned
			// crosshair stay on the plot.
			_Signals.Clear();
			_WpfPlot.Plot.Clear<ScottPlot.Plottables.SignalXY>();
			_WpfPlot.Plot.Clear<Marker>();
			_WpfPlot.Plot.Clear<Text>();
		}

		public List<ScottPlotData> DataSources
		{
			get { return (List<ScottPlotData>)GetValue(DataSourcesProperty); }
			set { SetValue(DataSourcesProperty, value); }
		}

		private static void DataSourcesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Runs only when a new list is assigned and the template has been applied; adding to
			// the current list in place raises no callback.
			if (e.NewValue is not List<ScottPlotData> entries ||
				d is not WpfDiagramControl control ||
				!control._InitialLoadDone)
				return;

			control.SetSignalsFromScottPlotData(entries);

			if (entries.Count == 0)
				control.TryAddEmptyAnnotation();
			else
				control._WpfPlot.Plot.Remove<Annotation>();
		}

		public string DiagramName
		{
			get { return (string)GetValue(DiagramNameProperty); }
			set { SetValue(DiagramNameProperty, value); }
		}

		private static void NamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is not string newName ||
				d is not WpfDiagramControl control)
				return;

			// The title is shown only if ShowName is true; ShowNamePropertyChanged calls SetTitle
			// the same way with the stored name.
			ScottPlotUtilityProvider.SetTitle(control._WpfPlot.Plot, newName, control.ShowName);
			control.RefreshPlot();
		}

		public bool LegendVisible
		{
			get { return (bool)GetValue(LegendVisibleProperty); }
			set { SetValue(LegendVisibleProperty, value); }
		}

		private static void LegendVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is not bool newVis ||
				d is not WpfDiagramControl control)
				return;

			ScottPlotUtilityProvider.SetLegendVis(control._WpfPlot.Plot, newVis);
			control.RefreshPlot();
		}

		public bool ShowName
		{
			get { return (bool)GetValue(ShowNameProperty); }
			set { SetValue(ShowNameProperty, value); }
		}

		private static void ShowNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is not bool show ||
				d is not WpfDiagramControl control)
				return;

			ScottPlotUtilityProvider.SetTitle(control._WpfPlot.Plot, control.DiagramName, show);
			control._WpfPlot.Refresh();
		}

		public bool ShowSidePanel
		{
			get { return (bool)GetValue(ShowSidePanelProperty); }
			set { SetValue(ShowSidePanelProperty, value); }
		}

		private static void ShowSidePanelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Before the template supplies both parts the change is ignored here; OnApplyTemplate
			// then collapses them if ShowSidePanel is false.
			if (e.NewValue is not bool show ||
				d is not WpfDiagramControl control ||
				control._GridSplitter is null ||
				control._DataGrid is null)
				return;

			if (show)
			{
				control._GridSplitter.Visibility = Visibility.Visible;
				control._DataGrid.Visibility = Visibility.Visible;
			}
			else
			{
				control._GridSplitter.Visibility = Visibility.Collapsed;
				control._DataGrid.Visibility = Visibility.Collapsed;
			}
		}

		private void SetSignalsFromScottPlotData(List<ScottPlotData> data)
		{
			ClearPlot();

			foreach (ScottPlotData entry in data)
			{
				// Entries whose Name matches a signal already added are skipped, so for A, B, A
				// only the first A and B are plotted.
				if (_Signals.Any(x => x.AssetName == entry.Name))
					continue;
				// The color is picked from the plot as it stands after the earlier entries were
				// added, and the returned container feeds both the DataGrid and marker moves.
				_Signals.Add(ScottPlotUtilityProvider.AddSignalAndCreateContainer(_WpfPlot.Plot, entry, ScottPlotUtilityProvider.GetUnusedColor(_WpfPlot.Plot)));
			}

			// Autoscale runs after all signals are added so the limits cover every one of them.
			AutoScalePlot();
			RefreshPlot();
		}
	}
}
