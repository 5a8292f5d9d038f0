/*
 * Paints an ImageThumbnail's bitmap onto an SKElement surface, centred at its natural size with no
 * scaling. The element must use the thumbnail as its data context. If the sender, data context or
 * bitmap is missing, the handler returns and draws nothing.
 */
using TorleLor.Client.Library.ViewModels;
using System.Windows.Controls;
using SkiaSharp;
using SkiaSharp.Views.Desktop;
using SkiaSharp.Views.WPF;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for EditorImageHandlerView.xaml
    /// </summary>
    public partial class EditorImageHandlerView : UserControl
    {
        #region Constructor

        public EditorImageHandlerView()
        {
            InitializeComponent();
        }

        #endregion Constructor


        private void OnPaintSurface(object? sender, SKPaintSurfaceEventArgs e)
        {
            if (sender is not SKElement element)
                return;

            if (element.DataContext is not ImageThumbnail thumbnail)
                return;

            if (thumbnail.ThumbnailBitmap == null)
                return;

            SKBitmap src = thumbnail.ThumbnailBitmap;

            SKCanvas canvas = e.Surface.Canvas;
            // Clears to transparent so a previously painted frame does not show around the bitmap.
            canvas.Clear(SKColors.Transparent);

            SKImageInfo info = e.Info;

            // Centres by halving the spare space, with integer division. For a surface 201 wide
            // and a bitmap 120 wide, x is 40. A bitmap larger than the surface gets negative
            // offsets and is cropped evenly on both sides.
            int x = (info.Width - src.Width) / 2;
            int y = (info.Height - src.Height) / 2;

            canvas.DrawBitmap(src, x, y);
        }
    }
}
