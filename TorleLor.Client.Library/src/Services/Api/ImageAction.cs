/*
 * Builds the requests of the 'images' controller: listing all images or all thumbnails, fetching
 * one image by name, uploading, and deleting one image or all of them.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class ImageAction: ApiAction {
    private ImageAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "images";

    #region Get

    public static ImageAction GetAllImages => new(HttpMethod.Get);
    
    public static ImageAction GetAllThumbnails => new(HttpMethod.Get, "thumbnails");

    /// <summary>
    /// A name of 'thumbnails' yields the same GET as GetAllThumbnails.
    /// </summary>
    public static ImageAction GetImageByFileName(string identifier)
        => new(HttpMethod.Get, identifier);

    #endregion

    #region Post

    public static ImageAction UploadImage => new(HttpMethod.Post);

    #endregion
    
    #region Delete
    
    public static ImageAction DeleteAllImages => new(HttpMethod.Delete, "all");
    
    /// <summary>
    /// Likewise, a name of 'all' matches DeleteAllImages.
    /// </summary>
    public static ImageAction DeleteSpecifiedImage(string identifier)
        => new(HttpMethod.Delete, identifier);
    
    #endregion
}
