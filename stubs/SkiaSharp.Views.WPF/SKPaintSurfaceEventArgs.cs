// Stand-in for the SkiaSharp.Views.WPF package (not served here): only the types and members this project uses.
namespace SkiaSharp.Views.Desktop;

/// <summary>What a PaintSurface handler draws on: the surface and its size and pixel format.</summary>
public class SKPaintSurfaceEventArgs : EventArgs
{
    public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
    {
        Surface = surface;
        Info = info;
    }

    public SKSurface Surface { get; }

    public SKImageInfo Info { get; }
}
