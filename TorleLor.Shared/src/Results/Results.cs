/*
 * Defines the result types for API calls and the data tree for asset property monitoring. Each
 * [GenerateOneOf] class is a union that holds exactly one of Success with a payload, NoContent or
 * Error<ErrorData>. MonitorApiResults has no NoContent case. Monitoring data nests container,
 * assets, property collections and timestamped values. The CleanUp extensions walk that tree from
 * the top and empty only the value lists, keeping the assets and property metadata.
 */
using OneOf.Types;
using OneOf;
using SiMon_Common.ReturnValues;
using System.Diagnostics;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Utility;
using System.Text.Json.Serialization;

namespace TorleLor.Shared.Results
{
    [GenerateOneOf]
    public partial class PaginatedPageHistoryApiResult : OneOfBase<Success<PaginatedResult<EditorPageHistoryItemDto>>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class SingleEditorPageApiResult : OneOfBase<Success<EditorPageDto>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class EditorPagesApiResult : OneOfBase<Success<List<EditorPageDto>>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class ApiConfigurationResult : OneOfBase<Success<ApiConfigurationDto>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class ApiHealthStatusResult : OneOfBase<Success<ApiHealthStatusDto>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class ImageUploadApiResult : OneOfBase<Success<ImageThumbnailDto>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class SingleImageApiResult : OneOfBase<Success<ImageDownloadDto>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class ImageThumbnailsApiResult : OneOfBase<Success<ImageThumbnailsDto>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class MonitorApiResults : OneOfBase<Success<AssetPropertyMonitoringResultContainer>, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class FinishedSimulationApiResults : OneOfBase<Success<List<FinishedSimulationDto>>, NoContent, Error<ErrorData>>;

    [GenerateOneOf]
    public partial class FinishedSimulationApiResult : OneOfBase<Success<FinishedSimulationDto>, NoContent, Error<ErrorData>>;

    [DebuggerDisplay("{Assets.Count} assets")]
    public class AssetPropertyMonitoringResultContainer
    {
        /// <summary>
        /// Starts as an empty list, so a new container can be walked by CleanUp and shown by
        /// DebuggerDisplay without a null check.
        /// </summary>
        public List<AssetMonitoringResult> Assets { get; set; } = [];
    }
    
    [DebuggerDisplay("Asset: {AssetName} ({DisplayName}), {Properties.Count} properties")]
    public class AssetMonitoringResult
    {
        public string AssetName { get; set; } = "";

        public string DisplayName { get; set; } = "";

        public List<PropertyValueCollection> Properties { get; set; } = [];
    }
    
    [DebuggerDisplay("Property: {PropertyName}, {PropertyValues.Count} values")]
    public class PropertyValueCollection
    {
        /// <summary>
        /// Holds the owning asset's name again at property level. Nothing here keeps it in step
        /// with AssetMonitoringResult.AssetName.
        /// </summary>
        public string AssetName { get; set; } = "";
        public string PropertyName { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public string Unit { get; set; } = "";
        public string Description { get; set; } = "";

        public List<PropertyValue> PropertyValues { get; set; } = [];
    }
    
    /// <summary>
    /// Value is typed as object, so it can hold any value kind. Record equality compares it with
    /// that object's own Equals.
    /// </summary>
    [DebuggerDisplay("{Value}, {Timestamp}")]
    public record PropertyValue(object Value, DateTime Timestamp);
    
    public static class PropertyMonitoringResultContainerExtensions
    {
        /// <summary>
        /// Calls CleanUp on each asset, which calls CleanUp on each property. An empty Assets list
        /// does nothing, and a null list at any level throws.
        /// </summary>
        public static void CleanUp(this AssetPropertyMonitoringResultContainer container)
        {
            foreach (var assetMonitoringResult in container.Assets)
            {
                assetMonitoringResult.CleanUp();
            }
        }
        
        public static void CleanUp(this AssetMonitoringResult propertyMonitoringResults)
        {
            foreach (var propertyValueCollection in propertyMonitoringResults.Properties)
            {
                propertyValueCollection.CleanUp();
            }
        }

        public static void CleanUp(this PropertyValueCollection propertyValueResults)
        {
            // Clear sets Count to 0 but keeps the capacity. TrimExcess on the now-empty list then
            // drops the capacity to 0. For example, 1000 values leave capacity of at least 1000
            // after Clear and 0 after TrimExcess. In the reverse order the capacity would stay at
            // 1000.
            propertyValueResults.PropertyValues.Clear();
            propertyValueResults.PropertyValues.TrimExcess();
        }
    }
}
