using CommunityToolkit.Mvvm.ComponentModel;
using SkiaSharp;

namespace TorleLor.Client.Library.ViewModels
{
    /// <summary>
    /// View model for an image thumbnail
    /// </summary>
    public partial class ImageThumbnail : ObservableObject
    {
        #region Properties
        /// <summary>
        /// Gets the display name for the thumbnail
        /// </summary>
        [ObservableProperty]
        private string _DisplayName = string.Empty;

        /// <summary>
        /// Gets the bitmap for the thumbnail
        /// </summary>
        [ObservableProperty]
        private SKBitmap _ThumbnailBitmap;
        #endregion
    }
}
