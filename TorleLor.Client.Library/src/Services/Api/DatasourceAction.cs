/*
 * Builds the requests of the 'datasources' controller for listing, fetching, upserting and
 * deleting data readers. Listing and upsert both carry no segments and differ only by HTTP method.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class DatasourceAction: ApiAction {
    private DatasourceAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "datasources";
    
    public static DatasourceAction GetAllDataReader => new (HttpMethod.Get);

    /// <summary>
    /// The Guid overloads insert an 'id' segment first, so a Guid gives 'id', the hyphenated Guid
    /// and 'data'. The string overload below gives only the identifier and 'data'.
    /// </summary>
    public static DatasourceAction GetDataReaderWithData(Guid identifier)
        => new (HttpMethod.Get, "id", identifier.ToString(), "data");
    public static DatasourceAction GetDataReaderWithData(string identifier)
        => new (HttpMethod.Get, identifier.ToString(), "data");

    public static DatasourceAction GetDataReaderByIdentifier(Guid identifier)
        => new (HttpMethod.Get, "id", identifier.ToString());
    public static DatasourceAction GetDataReaderByIdentifier(string identifier)
        => new (HttpMethod.Get, identifier.ToString());

    public static DatasourceAction PostEntryForUpsert => new (HttpMethod.Post);

    public static DatasourceAction DeleteAllReaders => new(HttpMethod.Delete, "all");

    /// <summary>
    /// This delete has no 'id' segment, unlike the Guid lookups above.
    /// </summary>
    public static DatasourceAction DeleteSpecifiedReader(Guid identifier)
        => new(HttpMethod.Delete, identifier.ToString());
}
