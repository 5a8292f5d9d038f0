// Stand-in for the SkiaSharp.Views.WPF package (not served here): only the types and members this project uses.
// Each render wraps a WriteableBitmap's pixels in an SKSurface, lets PaintSurface handlers draw on
// it with SkiaSharp, and shows the bitmap at the element's size.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp.Views.Desktop;

namespace SkiaSharp.Views.WPF;

public class SKElement : FrameworkElement
{
    private WriteableBitmap? _Bitmap;

    public SKElement()
    {
        SizeChanged += (_, _) => InvalidateVisual();
    }

    public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;

    /// <summary>Size of the drawing surface in pixels, as of the last render.</summary>
    public SKSize CanvasSize => _Bitmap is null ? SKSize.Empty : new SKSize(_Bitmap.PixelWidth, _Bitmap.PixelHeight);

    protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

    protected override void OnRender(DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);
        if (Visibility != Visibility.Visible || ActualWidth <= 0 || ActualHeight <= 0)
            return;

        DpiScale dpi = VisualTreeHelper.GetDpi(this);
        int width = (int)Math.Ceiling(ActualWidth * dpi.DpiScaleX);
        int height = (int)Math.Ceiling(ActualHeight * dpi.DpiScaleY);
        if (width < 1 || height < 1)
            return;

        if (_Bitmap is null || _Bitmap.PixelWidth != width || _Bitmap.PixelHeight != height)
            _Bitmap = new WriteableBitmap(width, height, 96 * dpi.DpiScaleX, 96 * dpi.DpiScaleY, PixelFormats.Pbgra32, null);

        var info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
        _Bitmap.Lock();
        try
        {
            using (SKSurface surface = SKSurface.Create(info, _Bitmap.BackBuffer, _Bitmap.BackBufferStride))
            {
                surface.Canvas.Clear(SKColors.Transparent);
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
            _Bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
        }
        finally
        {
            _Bitmap.Unlock();
        }

        drawingContext.DrawImage(_Bitmap, new Rect(0, 0, ActualWidth, ActualHeight));
    }
}
