/*
 * Contract for client-side image handling: local image and thumbnail directories, turning a file
 * path into an upload form file, and storing, requesting or deleting images. Every Try method is
 * asynchronous and reports its outcome as a bool.
 */
using Microsoft.AspNetCore.Http;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Interfaces.Services
{
    public interface IImageHandlerService
    {
        string GetLocalImageDirectoryPath();
        string GetLocalThumbnailDirectoryPath();
        IFormFile GetFormFileFromPath(string filePath);

        Task<bool> TryStoreThumbnailLocally(ImageThumbnailDto thumbnailDto);
        Task<bool> TryStoreFullImageLocally(string fileName, byte[] imageBytes);
        Task<bool> TryRequestAndStoreFullImage(string fileName);
        Task<bool> TryDeleteAllLocallyStoredImages();
        Task<bool> TryDeleteSingleLocallyStoredImage(string fileName);
    }
}
