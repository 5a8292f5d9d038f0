/*
 * Records one named model that a page import needs, and whether it was found as a model and in the
 * cache.
 */
namespace TorleLor.Editor.Models;

public class PageImportRequirement
{
    public required string Name { get; init; }
    public required Guid ModelId { get; init; }
    public bool FoundModel { get; set; }
    public bool FoundInCache { get; set; }
}
