/*
 * Holds the data used to draw ScottPlot charts. A DiagramData groups named ScottPlotData series,
 * each holding matching X and Y arrays with a name and unit. A SignalContainer ties one series to
 * the ScottPlot signal, marker and value text drawn for it. Its two observable strings hold the
 * nearest-point value and date for binding.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ScottPlot;
using ScottPlot.Plottables;
using System.Collections.Generic;

namespace TorleLor.Client.Library.Models
{
    /// <summary>
    /// One chart made of several series. It starts visible and not marked as a preview.
    /// </summary>
    public class DiagramData
    {
        public List<ScottPlotData> Lines { get; set; } = new List<ScottPlotData>();

        public string Name { get; set; } = "";

        public string Description { get; set; } = "";

        public bool IsVisible { get; set; } = true;

        public bool IsPreview { get; set; } = false;
    }

    public class ScottPlotData
    {
        public double[] Xs { get; set; }

        public double[] Ys { get; set; }

        public string Name { get; set; }

        public string Unit { get; set; }

        /// <summary>
        /// The lists are copied into new arrays, so later changes to the lists do not affect this
        /// series.
        /// </summary>
        public ScottPlotData(List<double> xs, List<double> ys, string name = "", string unit = "")
        {
            this.Xs = xs.ToArray();
            this.Ys = ys.ToArray();
            this.Name = name;
            this.Unit = unit;
        }

        /// <summary>
        /// The given arrays are stored as they are, not copied, so changes the caller makes to them
        /// show up in this series.
        /// </summary>
        public ScottPlotData(double[] xs, double[] ys, string name = "", string unit = "")
        {
            this.Xs = xs;
            this.Ys = ys;
            this.Name = name;
            this.Unit = unit;
        }
    }

    public class DataPair
    {
        public DataPair(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public partial class SignalContainer : ObservableObject
    {
        /// <summary>
        /// The backing fields are set directly, which sets the initial empty text without raising
        /// change notifications. AssetName always starts empty.
        /// </summary>
        public SignalContainer(SignalXY signal, Text valueText, Marker marker, ScottPlotData data, string name, Color color, string unit = "")
        {
            this.Signal = signal;
            this.Marker = marker;
            this.ValueText = valueText;
            this.Data = data;
            this.AssetName = "";
            this.Name = name;
            this.Unit = unit;
            this.Color = color;
            _NearestPointValue = "";
            _NearestPointDate = "";
        }

        public SignalXY Signal { get; set; }

        public Marker Marker { get; set; }

        public Text ValueText { get; set; }

        public ScottPlotData Data { get; set; }

        public string AssetName { get; set; }

        public string Name { get; set; }

        public string Unit { get; set; }

        public Color Color { get; set; }

        /// <summary>
        /// Bound display text for the data point nearest the cursor. Setting the property raises
        /// PropertyChanged.
        /// </summary>
        [ObservableProperty]
        private string _NearestPointValue;

        [ObservableProperty]
        private string _NearestPointDate;
    }
}
