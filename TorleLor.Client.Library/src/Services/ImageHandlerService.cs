/*
 * Keeps local copies of full images and thumbnails in two directories named by the configuration
 * keys Paths:Images and Paths:Thumbnails, and fetches full images from the API when they are
 * missing. Each file operation first gets its directory path, where an empty string means not
 * configured and leads to false, then confines the file name to that directory through
 * ResolvePathInDirectory. The store methods never overwrite: an existing file counts as success.
 * GetFormFileFromPath turns a local file into an upload form file.
 */
namespace TorleLor.Client.Library.Services;

using CommunityToolkit.Mvvm.ComponentModel;
using Contracts.Clients.Api;
using Interfaces.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using OneOf.Types;
using Shared.DTO;

public class ImageHandlerService : ObservableObject, IImageHandlerService
{
    private readonly ISimulationApiService _ApiService;

    private readonly DirectoryInfo _ImageDirectory;
    private readonly DirectoryInfo _ThumbnailDirectory;

    /// <summary>
    /// Each directory is created at construction when it is missing. A missing or blank key leaves
    /// its field null, and the Get...DirectoryPath methods then return an empty string.
    /// </summary>
    public ImageHandlerService(IConfiguration configuration,
        ISimulationApiService apiService)
    {
        _ApiService = apiService;

        string? imagePath = configuration["Paths:Images"];
        if (!string.IsNullOrWhiteSpace(imagePath))
        {
            _ImageDirectory = new DirectoryInfo(imagePath);
            if (!_ImageDirectory.Exists)
                _ImageDirectory.Create();
        }

        string? thumbnailPath = configuration["Paths:Thumbnails"];
        if (!string.IsNullOrWhiteSpace(thumbnailPath))
        {
            _ThumbnailDirectory = new DirectoryInfo(thumbnailPath);
            if (!_ThumbnailDirectory.Exists)
                _ThumbnailDirectory.Create();
        }
    }

    /// <summary>
    /// Returns true at once when the image is already stored locally; otherwise it fetches the
    /// image and writes it through TryStoreFullImageLocally, which repeats the name and path
    /// checks.
    /// </summary>
    public async Task<bool> TryRequestAndStoreFullImage(string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
            return false;        

        string localImagePath = GetLocalImageDirectoryPath();

        if (string.IsNullOrWhiteSpace(localImagePath))
        {
            return false;
        }

        string? storeImageFilePath = ResolvePathInDirectory(localImagePath, fileName);
        if (storeImageFilePath is null)
        {
            return false;
        }

        if (File.Exists(storeImageFilePath))
        {
            return true;
        }

        var fetchResult = await _ApiService.Images.GetImageByFileName(fileName);

        // IsT1 is no content and IsT2 is an API error; anything else is read as the success case.
        bool noContent = fetchResult.IsT1;
        if (noContent)
        {
            return false;
        }

        bool reportedError = fetchResult.IsT2;
        if (reportedError)
        {
            return false;
        }

        ImageDownloadDto successResult = fetchResult.AsT0.Value;
        byte[] imageBytes = successResult.Bytes;

        bool storeResult = await TryStoreFullImageLocally(fileName, imageBytes);
        return storeResult;
    }

    public async Task<bool> TryStoreFullImageLocally(string fileName, byte[] imageBytes)
    {
        if (string.IsNullOrWhiteSpace(fileName))
        {
            return false;
        }

        // Only an empty byte array is rejected; the bytes are not checked to be an image.
        bool isImageInvalid = imageBytes.Length == 0;
        if (isImageInvalid)
        {
            return false;
        }

        string imagesPath = GetLocalImageDirectoryPath();

        if (string.IsNullOrWhiteSpace(imagesPath))
        {
            return false;
        }

        string? storeImageFilePath = ResolvePathInDirectory(imagesPath, fileName);
        if (storeImageFilePath is null)
            return false;

        // An existing file is kept and true is returned even though nothing is written.
        if (File.Exists(storeImageFilePath))
            return true;

        await File.WriteAllBytesAsync(storeImageFilePath, imageBytes);

        return true;
    }

    public async Task<bool> TryStoreThumbnailLocally(ImageThumbnailDto thumbnailDto)
    {
        if (string.IsNullOrWhiteSpace(thumbnailDto.FileName))
        {
            return false;
        }

        string fileName = thumbnailDto.FileName;

        string thumbnailsPath = GetLocalThumbnailDirectoryPath();

        if (string.IsNullOrWhiteSpace(thumbnailsPath))
        {
            return false;
        }

        byte[] thumbnailBytes = thumbnailDto.Bytes;

        string? thumbnailFilePath = ResolvePathInDirectory(thumbnailsPath, fileName);
        if (thumbnailFilePath is null)
            return false;

        // As with full images, an existing thumbnail is never overwritten, and its bytes are
        // ignored.
        if (File.Exists(thumbnailFilePath))
            return true;

        await File.WriteAllBytesAsync(thumbnailFilePath, thumbnailBytes);

        return true;
    }

    /// <summary>
    /// The empty string is the "not configured" value that every caller tests with
    /// IsNullOrWhiteSpace.
    /// </summary>
    public string GetLocalImageDirectoryPath()
    {
        if (_ImageDirectory is null || string.IsNullOrWhiteSpace(_ImageDirectory.FullName))
            return string.Empty;
        return _ImageDirectory.FullName;
    }

    public string GetLocalThumbnailDirectoryPath()
    {
        if (_ThumbnailDirectory is null || string.IsNullOrWhiteSpace(_ThumbnailDirectory.FullName))
            return string.Empty;
        return _ThumbnailDirectory.FullName;
    }

    /// <summary>
    /// The returned FormFile holds an in-memory copy of the file, so no file handle stays open.
    /// The content type is always set to JPEG, whatever the file's extension.
    /// </summary>
    public IFormFile GetFormFileFromPath(string filePath)
    {
        FileInfo fileInfo = new FileInfo(filePath);

        MemoryStream fileStream = new MemoryStream(File.ReadAllBytes(filePath));

        FormFile formFile = new FormFile(fileStream, 0, fileInfo.Length, fileInfo.Name, fileInfo.Name)
        {
            Headers = new HeaderDictionary(),
            ContentType = "image/jpeg"
        };

        return formFile;
    }

    /// <summary>
    /// Both directories must be configured, or nothing is deleted. Directory.GetFiles lists only
    /// top-level files, so subdirectories and their contents stay.
    /// </summary>
    public async Task<bool> TryDeleteAllLocallyStoredImages()
    {
        string imagesPath = GetLocalImageDirectoryPath();
        string thumbnailsPath = GetLocalThumbnailDirectoryPath();

        if (string.IsNullOrWhiteSpace(imagesPath) ||
            string.IsNullOrWhiteSpace(thumbnailsPath))
        {
            return false;
        }

        string[] imagesToDelete = Directory.GetFiles(imagesPath);
        string[] thumbnailsToDelete = Directory.GetFiles(thumbnailsPath);

        foreach (var imagePath in imagesToDelete)
        {
            // Skips entries that disappeared after the listing was taken.
            if (File.Exists(imagePath))
                File.Delete(imagePath);
        }

        foreach (string thumbnailPath in thumbnailsToDelete)
        {
            if (File.Exists(thumbnailPath))
                File.Delete(thumbnailPath);
        }

        // All work above is synchronous; awaiting a completed task only satisfies the async
        // signature.
        await Task.CompletedTask;

        return true;
    }

    /// <summary>
    /// The same file name is removed from both directories. Returns true even when neither file
    /// existed, and false only when a directory is unconfigured or the name resolves outside it.
    /// </summary>
    public async Task<bool> TryDeleteSingleLocallyStoredImage(string fileName)
    {
        string imagesPath = GetLocalImageDirectoryPath();
        string thumbnailsPath = GetLocalThumbnailDirectoryPath();

        if (string.IsNullOrWhiteSpace(imagesPath) ||
            string.IsNullOrWhiteSpace(thumbnailsPath))
        {
            return false;
        }

        string? imagePath = ResolvePathInDirectory(imagesPath, fileName);
        string? thumbnailPath = ResolvePathInDirectory(thumbnailsPath, fileName);

        if (imagePath is null || thumbnailPath is null)
        {
            return false;
        }

        if (File.Exists(imagePath))
            File.Delete(imagePath);

        if (File.Exists(thumbnailPath))
            File.Delete(thumbnailPath);

        await Task.CompletedTask;

        return true;
    }

    /// <summary>
    /// Returns the full path only when it lies strictly inside the directory. With base /data/img,
    /// "a.jpg" gives /data/img/a.jpg. "../x.jpg" resolves to /data/x.jpg and gives null, and a
    /// rooted name elsewhere fails the same prefix test. "./" resolves to /data/img/, whose length
    /// equals the prefix, and also gives null.
    /// </summary>
    private static string? ResolvePathInDirectory(string directoryPath, string fileName)
    {
        string basePath = Path.GetFullPath(directoryPath);
        string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
        // The separator is appended so a sibling such as /data/img2/a.jpg does not pass the prefix
        // test for /data/img. The ordinal test is case-sensitive.
        string basePrefix = Path.EndsInDirectorySeparator(basePath)
            ? basePath
            : basePath + Path.DirectorySeparatorChar;

        if (!fullPath.StartsWith(basePrefix, StringComparison.Ordinal) || fullPath.Length == basePrefix.Length)
            return null;

        return fullPath;
    }
}
