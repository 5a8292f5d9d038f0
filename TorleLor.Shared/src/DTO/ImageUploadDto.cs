/*
 * Record pairing a display name and file name with an ASP.NET Core form file whose content has not
 * yet been read.
 */
using Microsoft.AspNetCore.Http;

namespace TorleLor.Shared.DTO;


public record ImageUploadDto(string DisplayName, string FileName, IFormFile ImageFile);
