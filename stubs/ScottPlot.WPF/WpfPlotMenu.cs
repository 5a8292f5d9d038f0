// Stand-in for the ScottPlot.WPF package (not served here): only the types and members this project uses.
// The plot's right-click menu, shown as a WPF ContextMenu; ScottPlot's input processor opens it.
using System.Windows;
using System.Windows.Controls;

namespace ScottPlot.WPF;

public class WpfPlotMenu : IPlotMenu
{
    private readonly WpfPlot _PlotControl;

    public WpfPlotMenu(WpfPlot plotControl)
    {
        _PlotControl = plotControl;
        Reset();
    }

    public List<ContextMenuItem> ContextMenuItems { get; } = [];

    public void Reset()
    {
        Clear();
        Add("Autoscale", plot => { plot.Axes.AutoScale(); _PlotControl.Refresh(); });
        Add("Copy to clipboard", CopyImageToClipboard);
    }

    public void Clear() => ContextMenuItems.Clear();

    public void Add(string Label, Action<Plot> action) =>
        ContextMenuItems.Add(new ContextMenuItem { Label = Label, OnInvoke = action });

    public void AddSeparator() => ContextMenuItems.Add(new ContextMenuItem { IsSeparator = true });

    public void ShowContextMenu(Pixel pixel)
    {
        var menu = new ContextMenu { PlacementTarget = _PlotControl };
        foreach (ContextMenuItem item in ContextMenuItems)
        {
            if (item.IsSeparator)
            {
                menu.Items.Add(new Separator());
                continue;
            }

            var menuItem = new MenuItem { Header = item.Label };
            Action<Plot> onInvoke = item.OnInvoke;
            menuItem.Click += (_, _) => onInvoke?.Invoke(_PlotControl.Plot);
            menu.Items.Add(menuItem);
        }
        menu.IsOpen = true;
    }

    /// <summary>Puts the plot, at the size it was last drawn, on the clipboard as a bitmap.</summary>
    public static void CopyImageToClipboard(Plot plot)
    {
        PixelRect figure = plot.LastRender.FigureRect;
        int width = figure.Width >= 1 ? (int)figure.Width : 800;
        int height = figure.Height >= 1 ? (int)figure.Height : 600;
        Clipboard.SetImage(WpfPlot.ToBitmap(plot.GetImageBytes(width, height, ImageFormat.Png)));
    }
}
