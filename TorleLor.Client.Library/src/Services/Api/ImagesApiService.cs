/*
 * Client calls to the images controller: deleting one image or all of them, listing images,
 * downloading one image's bytes, uploading a file as multipart form data, and fetching thumbnails.
 * Each method builds its request with the ApiRoute builder, sends it through the base class's
 * SendMessage, and returns the response as a result value. Any exception thrown inside the try
 * blocks, including JSON errors, is returned as an error carrying the exception's message. The
 * delete calls pass the whole response to AuthorizedRequestResultAsync, while the reading methods
 * check for an empty body and a failed status themselves before they read the content.
 */
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using ReturnValues = SiMon_Common.ReturnValues;
using SiMon_Common.ReturnValues;
using SiMon_Common.Extensions;
using TorleLor.Shared.Results;
using TorleLor.Shared.Utility;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Api
{
    public class ImagesApiService : ApiMessageService, IImageApiService
    {
        public ImagesApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo) { }

        public async Task<AuthorizedRequestApiResult> Delete(string fileName)
        {
            // Encoding keeps the name a single path segment: WebUtility.UrlEncode turns spaces
            // into '+' and slashes into %2F, so 'my pic/a.png' becomes 'my+pic%2Fa.png'.
            var encodedFilename = WebUtility.UrlEncode(fileName);

            var message = ApiRoute.ToController
                .For.Images
                .UsingAction(ImageAction.DeleteSpecifiedImage(encodedFilename))
                .BuildMessage();

            try
            {
                var result = await SendMessage(message);
                return await AuthorizedRequestResultAsync(result);
            }
            catch (Exception ex)
            {
                return ex.AsError(ex.Message ?? "");
            }
        }

        public async Task<AuthorizedRequestApiResult> DeleteAll()
        {
            var message = ApiRoute.ToController
                .For.Images
                .UsingAction(ImageAction.DeleteAllImages)
                .BuildMessage();

            try
            {
                // Every status is passed to AuthorizedRequestResultAsync; this method handles only
                // exceptions.
                var result = await SendMessage(message);
                return await AuthorizedRequestResultAsync(result);
            }
            catch (Exception ex)
            {
                return ex.AsError(ex.Message ?? "");
            }
        }

        /// <summary>
        /// Here the empty-body check applies only to a success status, so an error response with no
        /// body reports a failure.
        /// </summary>
        public async Task<DataReaderApiResults> GetAllImages()
        {
            var message = ApiRoute.ToController
                .For.Images
                .UsingAction(ImageAction.GetAllImages)
                .BuildMessage();

            try
            {
                var response = await SendMessage(message);
                if (response.HasNoContent())
                    return new ReturnValues.NoContent("Found no images");
                
                if (!response.IsSuccessStatusCode)
                {
                    return await HandleFailedRequest(response);
                }

                var collection = await response.Content.ReadFromJsonAsync<System.Collections.Generic.List<DataReaderDTO>>();

                // An empty JSON array is treated like a missing body, so this method never returns
                // a success holding zero items.
                if (collection is null || collection.Count == 0)
                    return new ReturnValues.NoContent("No datareaders");

                return collection.AsSuccess();
            }
            catch (Exception ex)
            {
                return ex.AsError(ex.Message ?? "");
            }
        }

        public async Task<SingleImageApiResult> GetImageByFileName(string fileName)
        {
            // The encoded name goes into the route, while the unencoded fileName is used in the
            // NoContent messages and in the returned ImageDownloadDto.
            var encodedFilename = WebUtility.UrlEncode(fileName);

            var message = ApiRoute.ToController
                .For.Images
                .UsingAction(ImageAction.GetImageByFileName(encodedFilename))
                .BuildMessage();

            try
            {
                var response = await SendMessage(message);
                // As above: a bodyless failure is left to the status check below.
                if (response.HasNoContent())
                    return new ReturnValues.NoContent($"Found no image with file name '{fileName}'");

                if (!response.IsSuccessStatusCode)
                {
                    return await HandleFailedRequest(response);
                }

                // The body is read as raw bytes rather than JSON, and the whole array goes into
                // the DTO.
                var imageBytes = await response.Content.ReadAsByteArrayAsync();

                if (imageBytes is null)
                    return new ReturnValues.NoContent($"No image with file name '{fileName}'");

                var imageDto = new ImageDownloadDto(fileName, fileName, imageBytes);

                return imageDto.AsSuccess();
            }
            catch (Exception ex)
            {
                return ex.AsError(ex.Message ?? "");
            }
        }

        public async Task<ImageUploadApiResult> UploadImage(ImageUploadDto imageUpload, string filePath)
        {
            using MultipartFormDataContent form = new MultipartFormDataContent
            {
                { new StringContent(imageUpload.DisplayName), "DisplayName" },
                { new StringContent(imageUpload.FileName), "FileName" },
            };

            // File.OpenRead runs before the try block, so a missing or unreadable file throws to
            // the caller instead of becoming an error result. The stream and the form are disposed
            // only when the method returns, after the request has been sent.
            using var fileStream = System.IO.File.OpenRead(filePath);
            var fileContent = new StreamContent(fileStream);
            fileContent.Headers.Add("Content-Type", "multipart/form-data");

            // Only the last path segment of imageUpload.FileName is used as the part's file name,
            // so 'photos/cat.png' is sent as 'cat.png', while the FileName form field keeps the
            // full value.
            form.Add(fileContent, "ImageFile", System.IO.Path.GetFileName(imageUpload.FileName));

            var message = ApiRoute.ToController
                .For.Images
                .UsingAction(ImageAction.UploadImage)
                .BuildMessage(form);

            try
            {
                var result = await SendMessage(message);

                if (result.HasNoContent())
                    return new ReturnValues.NoContent("Image upload returned no result'");

                // A failure status is passed to the failed-request handler.
                if (result.IsSuccessStatusCode)
                {
                    var thumbnailBytes = await result.Content.ReadFromJsonAsync<ImageThumbnailDto>();

                    return thumbnailBytes.AsSuccess();
                }

                return await HandleFailedRequest(result);
            }
            catch (Exception ex)
            {
                return ex.AsError(ex.Message ?? "");
            }
        }

        public async Task<ImageThumbnailsApiResult> GetAllImageThumbnails()
        {
            var message = ApiRoute.ToController
                .For.Images
                .UsingAction(ImageAction.GetAllThumbnails).BuildMessage();

            try
            {
                var response = await SendMessage(message);

                if (response.HasNoContent())
                    return new ReturnValues.NoContent("No thumbnails received from request");

                // Only a success status is deserialized; a failed status that has a body goes to
                // HandleFailedRequest.
                if (response.IsSuccessStatusCode)
                {
                    var thumbnailsDto = await response.Content.ReadFromJsonAsync<ImageThumbnailsDto>();

                    return thumbnailsDto.AsSuccess();
                }

                return await HandleFailedRequest(response);
            }
            catch (Exception ex)
            {
                return ex.AsError(ex.Message ?? "");
            }
        }
    }
}
