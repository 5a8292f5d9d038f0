using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for managing editor page images via an API.
/// </summary>
public interface IImageApiService : IApiMessageService
{
	/// <summary>
	/// Retrieves information for all images.
	/// </summary>
	Task<DataReaderApiResults> GetAllImages();

	/// <summary>
	/// Retrieves a specific image by their file name.
	/// </summary>
	/// <param name="fileName">The filename of the image.</param>
	/// <returns>The file with its metadata.</returns>
	Task<SingleImageApiResult> GetImageByFileName(string fileName);

	/// <summary>
	/// Uploads a specified image to a Api.
	/// </summary>
	/// <param name="imageUpload">A data transfer object containing all relevant image metadata.</param>
	/// <param name="filePath">The path on the disk where the image is saved.</param>
	/// <returns>The result of the upload operation.</returns>
	Task<ImageUploadApiResult> UploadImage(ImageUploadDto imageUpload, string filePath);

	/// <summary>
	/// Retrieves information or thumbnails for all images.
	/// </summary>
	Task<ImageThumbnailsApiResult> GetAllImageThumbnails();

	/// <summary>
	/// Deletes the image with the specified file name.
	/// </summary>
	/// <param name="fileName">The filename of the image.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<AuthorizedRequestApiResult> Delete(string fileName);

	/// <summary>
	/// Deletes all images.
	/// </summary>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<AuthorizedRequestApiResult> DeleteAll();
}
