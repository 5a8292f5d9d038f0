/*
 * Static helpers set up ScottPlot plots for time series: interaction limits, dark styling, signal
 * creation and hover read-outs. InitialSetup applies the input restrictions, style, title, legend
 * and a highlight line in one call. Data from property values or data items is turned into OADate
 * X values and numeric Y values. AddSignalAndCreateContainer then adds a step-style signal with a
 * hidden marker and value label. MoveMarker places each container's marker and label at the point
 * nearest the mouse X. GetDateTimeFromDouble turns X back into a date, clamped by the first axis
 * rule when that rule is a maximum boundary.
 */
using ScottPlot;
using ScottPlot.Interactivity;
using ScottPlot.Plottables;
using SiMon_Classes;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Color = ScottPlot.Color;

namespace TorleLor.Client.Library.Utility
{
    public static class ScottPlotUtilityProvider
    {
        public static void DisableBenchmark(UserInputProcessor processor)
        {
            processor.DoubleLeftClickBenchmark(false);
        }

        public static void DisableVerticalPan(UserInputProcessor processor)
        {
            // Left drag still pans, but only along X, so the Y range stays as autoscale or zoom
            // left it.
            processor.LeftClickDragPan(enable: true, horizontal: true, vertical: false);
        }

        public static void DisableRightClickPan(UserInputProcessor processor)
        {
            // Turns right-drag zoom off on both axes.
            processor.RightClickDragZoom(enable: false, horizontal: false, vertical: false);
        }

        public static void SetDefaultLegendStyle(Legend legend)
        {
            legend.Alignment = Alignment.MiddleRight;
            legend.BackgroundColor = Color.FromHex("#454545");
            legend.OutlineColor = Color.FromHex("#1e1e1e");
            legend.ShadowColor = Colors.Transparent;
            legend.Margin = new PixelPadding(2);
            legend.FontSize = 10;
            legend.InterItemPadding = new PixelPadding(2);
            legend.FontColor = Colors.White;
            legend.SymbolPadding = 2;
        }

        public static void SetTitle(Plot plot, string name, bool titleVis)
        {
            plot.Axes.Top.Label.IsVisible = titleVis;
            // When hidden, the title text is emptied and its size set to 0, in addition to hiding
            // the top axis label.
            plot.Title(titleVis ? name : "", titleVis ? 14 : 0);
        }

        public static void AutoScalePlot(Plot plot)
        {
            plot.Axes.AutoScale();
        }

        public static VerticalLine CreateHighlightLine(Plot plot)
        {
            // Placed at X = 0; InitialSetup hands the returned line back to its caller through a
            // ref argument.
            var line = plot.Add.VerticalLine(0);
            line.IsVisible = true;
            line.LineWidth = 1;
            line.LineColor = Colors.White;

            line.SetDefaultStyle();

            return line;
        }

        public static Crosshair CreateStaticHighlightLine(Coordinates position, Plot plot)
        {
            var crosshair = plot.Add.Crosshair(position.X, position.Y);
            crosshair.LineWidth = 2;
            crosshair.LineColor = Color.FromHex("#78d7c3");
            // Only the vertical half of the crosshair is shown; it can be dragged and is labelled
            // with the date at its X.
            crosshair.HorizontalLine.IsVisible = false;

            var line = crosshair.VerticalLine;
            line.IsDraggable = true;
            // The date goes through GetDateTimeFromDouble, so it is clamped like other X
            // conversions and formatted in the current culture.
            line.Text = GetDateTimeFromDouble(position.X, plot).ToString();

            line.SetDefaultStyle();

            return crosshair;
        }

        /// <summary>
        /// Shared label look for both highlight lines: a small non-bold accent label at the lower
        /// centre on the dark data background. Returns the same line for chaining.
        /// </summary>
        private static VerticalLine SetDefaultStyle(this VerticalLine verticalLine)
        {
            var style = verticalLine.LabelStyle;
            style.PixelPadding = new PixelPadding(4, 4, 1, 2);
            style.BorderRadius = 3;

            verticalLine.LabelAlignment = Alignment.LowerCenter;
            verticalLine.LabelFontSize = 10;
            verticalLine.LabelOffsetY = 0f;
            verticalLine.LabelBold = false;
            verticalLine.LabelFontColor = Color.FromHex("#78d7c3");
            verticalLine.LabelBackgroundColor = Color.FromHex("#1e1e1e");

            return verticalLine;
        }

        public static void SetWpfPlotStyle(Plot plot)
        {
            plot.Axes.Title.Label.Bold = false;
            plot.Axes.Top.IsVisible = true;
            plot.Axes.Right.IsVisible = true;
            plot.Axes.Title.Label.OffsetY = 10;
            // X values are treated as OADate days, matching the ToOADate conversions used when
            // signal data is built.
            plot.Axes.DateTimeTicksBottom();

            // Bounds X panning and zooming to the dates the current calendar supports, so X values
            // can be converted back with DateTime.FromOADate; Y is left effectively unbounded.
            var minX = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.ToOADate();
            var maxX = CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.ToOADate();
            var maximumBoundaryAxisRule = new ScottPlot.AxisRules.MaximumBoundary(plot.Axes.Bottom, plot.Axes.Left, new AxisLimits(minX, maxX, double.MinValue, double.MaxValue));
            // GetDateTimeFromDouble clamps only when this is the first rule in the list, so rules
            // added ahead of it change that behaviour.
            plot.Axes.Rules.Add(maximumBoundaryAxisRule);

            plot.FigureBackground.Color = Color.FromHex("#454545");
            plot.DataBackground.Color = Color.FromHex("#1e1e1e");
            plot.Axes.Color(Color.FromHex("#78d7c3"));
            plot.Grid.MajorLineColor = Color.FromHex("#3e3e3e");
        }

        public static void SetLegendVis(Plot plot, bool legendIsVisible)
        {
            plot.Legend.IsVisible = legendIsVisible;
        }

        public static SignalXY AddSignalToPlot(Plot plot, ScottPlotData data, Color color)
        {
            return plot.Add.SignalXY(data.Xs, data.Ys, color);
        }

        /// <summary>
        /// Searches for the data point at or left of the mouse X. MoveMarker does not use it; it
        /// uses the plain nearest-X overload below.
        /// </summary>
        public static DataPoint GetNearestPoint(Plot plot, SignalXY signal, Coordinates mouseLocation)
        {
            var nearest = signal.Data.GetNearestX(mouseLocation, plot.LastRender);
            // Probes at the mirror of the nearest point on the left; for example, mouse X 10 with
            // nearest X 12 probes at 8.
            var nearestY = signal.Data.GetNearestX(new Coordinates(mouseLocation.X - Math.Abs(mouseLocation.X - nearest.X), mouseLocation.Y), plot.LastRender);
            // Steps right by one hundred-thousandth of the remaining gap, for at most 100000
            // rounds, and stops before any point that lies past the mouse X. It does not run when
            // the probe result is already at or right of the mouse.
            for (int i = 0; nearestY.X < mouseLocation.X && i < 100000; i++)
            {
                var nextPoint = signal.GetNearestX(new Coordinates(nearestY.X + Math.Abs(nearestY.X - mouseLocation.X) / 100000, mouseLocation.Y), plot.LastRender);
                if (nextPoint.X > mouseLocation.X)
                    break;
                nearestY = nextPoint;
            }

            return nearestY;
        }

        public static DataPoint GetNearestPoint(SignalXY signal, Coordinates mouseLocation, RenderDetails renderDetails)
        {
            // Plain nearest-by-X lookup against the given render details.
            return signal.GetNearestX(mouseLocation, renderDetails);
        }

        /// <summary>
        /// The palette's colours in the order GetUnusedColor tries them.
        /// </summary>
        public static readonly List<Color> DiagramColors = new ScottPlot.Palettes.OneHalfDark().Colors.ToList();

        /// <summary>
        /// Returns the first palette colour that no SignalXY on the plot uses yet. Once every
        /// colour is taken, a random hue is returned, which may match an existing colour.
        /// </summary>
        public static Color GetUnusedColor(Plot plot)
        {
            var signals = plot.GetPlottables<SignalXY>();
            foreach (var color in DiagramColors)
            {
                if (signals.Any(x => x.Color == color))
                    continue;
                return color;
            }

            return ScottPlot.Colors.RandomHue(1).First();
        }

        public static SignalContainer AddSignalAndCreateContainer(Plot plot, ScottPlotData data, Color color)
        {
            var signal = AddSignalToPlot(plot, data, color);

            signal.IsVisible = true;
            signal.LineWidth = 1;
            signal.MarkerSize = 0;
            signal.LegendText = data.Name;
            // StepHorizontal holds each value flat until the next sample, and MarkerSize 0 hides
            // per-point markers.
            signal.ConnectStyle = ConnectStyle.StepHorizontal;
            // The hover marker and value label start hidden at the origin; MoveMarker later shows
            // and positions them.
            var signalMarker = plot.Add.Marker(0, 0, MarkerShape.FilledCircle, 10);
            signalMarker.IsVisible = false;
            signalMarker.Color = color;
            var text = plot.Add.Text("", 0, 0);
            text.LabelOffsetX = -4;
            // The new signal is already in PlottableList, so the count includes it. The 1st, 3rd
            // and later odd signals put their label to the right of the point (LowerLeft, offset
            // 6), and the even ones to the left (LowerRight, offset -4). This way, labels of
            // neighbouring signals sit on opposite sides.
            if (plot.PlottableList.Where(x => x is SignalXY).Count() % 2 != 0)
            {
                text.LabelOffsetX = 6;
                text.Alignment = Alignment.LowerLeft;
            }
            else
                text.Alignment = Alignment.LowerRight;

            text.LabelOffsetY = -4;
            text.LabelBorderRadius = 3;
            text.LabelStyle.Bold = true;
            // The label background is the signal colour at 70% opacity.
            text.LabelBackgroundColor = color.WithOpacity(0.7);
            text.LabelFontSize = 9;
            text.LabelPixelPadding = new PixelPadding(4, 4, 2, 2);
            text.IsVisible = false;

            return new SignalContainer(signal, text, signalMarker, data, data.Name, color, data.Unit);
        }

        /// <summary>
        /// Returns false and leaves data unchanged when no value qualifies; otherwise data is
        /// replaced with the converted series.
        /// </summary>
        public static bool TryGetScottPlotData(List<PropertyValue> propertyValues, string name, string unit, ref ScottPlotData data)
        {
            var dataPairs = new List<DataPair>();
            foreach (var item in propertyValues)
            {
                var x = item.Timestamp.ToOADate();

                // Only JSON numbers are kept; any value that is not a JsonElement, even a plain
                // boxed number, is skipped like a string would be.
                if (item.Value is not System.Text.Json.JsonElement jsonElement || jsonElement.ValueKind != System.Text.Json.JsonValueKind.Number)
                    continue;

                if (!jsonElement.TryGetDouble(out double result))
                    continue;

                dataPairs.Add(new DataPair(x, result));
            }

            // An empty input, or one in which every value was skipped, yields false.
            if (dataPairs.IsNullOrEmpty())
                return false;

            data = GetScottPlotDataFromPairs(dataPairs, name, unit);

            return true;
        }

        /// <summary>
        /// Every item is used because its value is already numeric, so only an empty list returns
        /// false.
        /// </summary>
        public static bool TryGetScottPlotData(List<DataItemDTO> dataItems, string name, string unit, ref ScottPlotData data)
        {
            var dataPairs = new List<DataPair>();
            foreach (var item in dataItems)
            {
                var x = item.Date.ToOADate();
                var result = item.Value;

                dataPairs.Add(new DataPair(x, result));
            }
            
            if (dataPairs.IsNullOrEmpty())
                return false;

            data = GetScottPlotDataFromPairs(dataPairs, name, unit);

            return true;
        }

        /// <summary>
        /// Splits the pairs into parallel X and Y lists in input order; nothing is sorted here.
        /// </summary>
        private static ScottPlotData GetScottPlotDataFromPairs(List<DataPair> pairs, string name, string unit)
        {
            var xs = new List<double>();
            var ys = new List<double>();

            foreach (var dataPair in pairs)
            {
                xs.Add(dataPair.X);
                ys.Add(dataPair.Y);
            }

            return new ScottPlotData(xs, ys, name, unit);
        }

        /// <summary>
        /// Applies all setup steps in one call and replaces verticalLine with a newly added
        /// highlight line, so calling it twice leaves two lines on the plot.
        /// </summary>
        public static void InitialSetup(Plot plot, UserInputProcessor userInputProcessor, bool legendVis, bool nameVis, string name, ref VerticalLine verticalLine)
        {
            DisableBenchmark(userInputProcessor);
            DisableVerticalPan(userInputProcessor);
            DisableRightClickPan(userInputProcessor);
            SetWpfPlotStyle(plot);
            SetTitle(plot, name, nameVis);
            SetLegendVis(plot, legendVis);
            SetDefaultLegendStyle(plot.Legend);
            verticalLine = CreateHighlightLine(plot);
        }

        public static void MoveMarker(Coordinates sourceLocation, ObservableCollection<SignalContainer> signals, Plot plot)
        {
            if (signals.Count <= 0 || plot == null)
                return;

            foreach (var item in signals)
            {
                // A hidden signal also hides its marker, but its value label keeps its previous
                // visibility.
                if (!item.Signal.IsVisible)
                {
                    item.Marker.IsVisible = false;
                    continue;
                }
                var nearestPoint = GetNearestPoint(item.Signal, sourceLocation, plot.LastRender);

                // A non-real result leaves the marker and label from the previous move unchanged.
                if (!nearestPoint.IsReal)
                    continue;

                var date = GetDateTimeFromDouble(nearestPoint.X, plot);
                item.NearestPointDate = date.ToString();
                // The info text shows the full value, while the plot label below rounds to 2
                // decimals; for example, 3.14159 becomes 3.14.
                item.NearestPointValue = $"{nearestPoint.Y} {item.Unit}";
                item.Marker.IsVisible = true;
                item.Marker.Location = nearestPoint.Coordinates;
                item.ValueText.IsVisible = true;
                item.ValueText.LabelText = $"{Math.Round(nearestPoint.Y, 2)} {item.Unit}";
                item.ValueText.Location = nearestPoint.Coordinates;
                // Moves the label above or below the point depending on which half of the Y axis
                // the point lies in.
                item.ValueText.ReevaluateValueTextAlignment(plot, nearestPoint.Y);
            }
        }

        /// <summary>
        /// Converts an OADate X value to a DateTime. When the plot's first axis rule is a maximum
        /// boundary, the value is clamped into that rule's X limits first; otherwise it is
        /// converted as is. With the rule from SetWpfPlotStyle, a value below the calendar's
        /// minimum becomes the minimum date.
        /// </summary>
        public static DateTime GetDateTimeFromDouble(double value, Plot plot)
        {
            var maxBoungd = plot.Axes.Rules.FirstOrDefault();

            if (maxBoungd is ScottPlot.AxisRules.MaximumBoundary bound)
            {
                var left = Math.Max(value, bound.Limits.Left);
                var right = Math.Min(left, bound.Limits.Right);
                return DateTime.FromOADate(right);
            }

            return DateTime.FromOADate(value);
        }

        private static Text ReevaluateValueTextAlignment(this Text text, Plot plot, double nearestY)
        {
            // Compares against the midpoint of the visible Y range. For an axis from 0 to 100 the
            // midpoint is 50: a point at 50 or above gets an Upper alignment with Y offset 4, so
            // the label hangs below it. A point below 50 gets a Lower alignment with Y offset -4,
            // so the label sits above it. The label's left or right side is kept, and any other
            // alignment is left untouched.
            if (plot.Axes.Left.Min + (plot.Axes.Left.Max - plot.Axes.Left.Min) / 2 <= nearestY)
            {
                if (text.Alignment == Alignment.LowerLeft)
                {
                    text.LabelOffsetX = 6;
                    text.LabelOffsetY = 4;
                    text.Alignment = Alignment.UpperLeft;
                }
                else if (text.Alignment == Alignment.LowerRight)
                {
                    text.LabelOffsetX = -6;
                    text.LabelOffsetY = 4;
                    text.Alignment = Alignment.UpperRight;
                }
            }
            else
            {
                if (text.Alignment == Alignment.UpperLeft)
                {
                    text.LabelOffsetX = 6;
                    text.LabelOffsetY = -4;
                    text.Alignment = Alignment.LowerLeft;
                }
                else if (text.Alignment == Alignment.UpperRight)
                {
                    text.LabelOffsetX = -6;
                    text.LabelOffsetY = -4;
                    text.Alignment = Alignment.LowerRight;
                }
            }

            return text;
        }
    }
}
