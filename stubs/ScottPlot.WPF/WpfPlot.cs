// Stand-in for the ScottPlot.WPF package (not served here): only the types and members this project uses.
// The plot itself is the real ScottPlot Plot; this control renders it to a bitmap on Refresh and
// hands the mouse to ScottPlot's own UserInputProcessor (pan, zoom, context menu).
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ScottPlot.Interactivity;
using ScottPlot.Interactivity.UserActions;
using SPKey = ScottPlot.Interactivity.Key;
using MouseButton = System.Windows.Input.MouseButton;

namespace ScottPlot.WPF;

public class WpfPlot : Control, IPlotControl
{
    private BitmapSource? _Image;

    public WpfPlot()
    {
        Plot = new Plot { PlotControl = this };
        Multiplot = new Multiplot(Plot);
        UserInputProcessor = new UserInputProcessor(this);
        Menu = new WpfPlotMenu(this);
        Focusable = true;
        ClipToBounds = true;
        SizeChanged += (_, _) => Refresh();
        Loaded += (_, _) => { DisplayScale = DetectDisplayScale(); Refresh(); };
    }

    public Plot Plot { get; private set; }
    public IMultiplot Multiplot { get; set; }
    public UserInputProcessor UserInputProcessor { get; }
    public IPlotMenu? Menu { get; set; }
    public SkiaSharp.GRContext? GRContext => null;
    public float DisplayScale { get; set; } = 1;

    /// <summary>Renders the plot at the control's size in physical pixels and shows the result.</summary>
    public void Refresh()
    {
        int width = (int)Math.Round(ActualWidth * DisplayScale);
        int height = (int)Math.Round(ActualHeight * DisplayScale);
        if (width < 1 || height < 1)
            return;

        byte[] png = Plot.GetImageBytes(width, height, ImageFormat.Png);
        _Image = ToBitmap(png);
        InvalidateVisual();
    }

    public void ShowContextMenu(Pixel position) => Menu?.ShowContextMenu(position);

    public float DetectDisplayScale() => (float)VisualTreeHelper.GetDpi(this).DpiScaleX;

    public void Reset() => Reset(new Plot());

    public void Reset(Plot plot)
    {
        Plot oldPlot = Plot;
        Plot = plot;
        Plot.PlotControl = this;
        Multiplot = new Multiplot(plot);
        if (!ReferenceEquals(oldPlot, plot))
            oldPlot.Dispose();
    }

    public void SetCursor(ScottPlot.Cursor cursor)
    {
        Cursor = cursor switch
        {
            ScottPlot.Cursor.Hand => Cursors.Hand,
            ScottPlot.Cursor.Wait => Cursors.Wait,
            ScottPlot.Cursor.Cross => Cursors.Cross,
            ScottPlot.Cursor.No => Cursors.No,
            ScottPlot.Cursor.SizeAll => Cursors.SizeAll,
            ScottPlot.Cursor.SizeNorthSouth => Cursors.SizeNS,
            ScottPlot.Cursor.SizeWestEast => Cursors.SizeWE,
            _ => Cursors.Arrow,
        };
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        // The transparent fill makes the whole area hit-testable for mouse input.
        drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));
        if (_Image is not null)
            drawingContext.DrawImage(_Image, new Rect(0, 0, ActualWidth, ActualHeight));
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);
        Focus();
        CaptureMouse();
        Pixel pixel = ToPixel(e);
        IUserAction? action = e.ChangedButton switch
        {
            MouseButton.Left => new LeftMouseDown(pixel),
            MouseButton.Right => new RightMouseDown(pixel),
            MouseButton.Middle => new MiddleMouseDown(pixel),
            _ => null,
        };
        if (action is not null)
            UserInputProcessor.Process(action);
    }

    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
        base.OnMouseUp(e);
        Pixel pixel = ToPixel(e);
        IUserAction? action = e.ChangedButton switch
        {
            MouseButton.Left => new LeftMouseUp(pixel),
            MouseButton.Right => new RightMouseUp(pixel),
            MouseButton.Middle => new MiddleMouseUp(pixel),
            _ => null,
        };
        if (action is not null)
            UserInputProcessor.Process(action);
        if (Mouse.LeftButton == MouseButtonState.Released && Mouse.RightButton == MouseButtonState.Released && Mouse.MiddleButton == MouseButtonState.Released)
            ReleaseMouseCapture();
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        UserInputProcessor.Process(new MouseMove(ToPixel(e)));
    }

    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
        base.OnMouseWheel(e);
        Pixel pixel = ToPixel(e);
        UserInputProcessor.Process(e.Delta > 0 ? new MouseWheelUp(pixel) : new MouseWheelDown(pixel));
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        UserInputProcessor.Process(new KeyDown(ToKey(e.Key)));
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        base.OnKeyUp(e);
        UserInputProcessor.Process(new KeyUp(ToKey(e.Key)));
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        base.OnLostFocus(e);
        UserInputProcessor.ProcessLostFocus();
    }

    private Pixel ToPixel(MouseEventArgs e)
    {
        Point position = e.GetPosition(this);
        return new Pixel(position.X * DisplayScale, position.Y * DisplayScale);
    }

    private static SPKey ToKey(System.Windows.Input.Key key) => key switch
    {
        System.Windows.Input.Key.LeftShift or System.Windows.Input.Key.RightShift => StandardKeys.Shift,
        System.Windows.Input.Key.LeftCtrl or System.Windows.Input.Key.RightCtrl => StandardKeys.Control,
        System.Windows.Input.Key.LeftAlt or System.Windows.Input.Key.RightAlt or System.Windows.Input.Key.System => StandardKeys.Alt,
        System.Windows.Input.Key.Up => StandardKeys.Up,
        System.Windows.Input.Key.Down => StandardKeys.Down,
        System.Windows.Input.Key.Left => StandardKeys.Left,
        System.Windows.Input.Key.Right => StandardKeys.Right,
        _ => new SPKey(key.ToString()),
    };

    internal static BitmapImage ToBitmap(byte[] imageBytes)
    {
        var bitmap = new BitmapImage();
        using var stream = new MemoryStream(imageBytes);
        bitmap.BeginInit();
        bitmap.CacheOption = BitmapCacheOption.OnLoad;
        bitmap.StreamSource = stream;
        bitmap.EndInit();
        bitmap.Freeze();
        return bitmap;
    }
}
