/*
 * Builds the requests of the 'results' controller: the latest results, one runner's result or its
 * data, all results of a definition, and deleting one result or all of them.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class ResultAction: ApiAction {
    private ResultAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "results";

    public static ResultAction GetLatestResults => new(HttpMethod.Get);
    public static ResultAction GetResultDataForRunner(Guid runnerId)
        => new(HttpMethod.Get, runnerId.ToString(), "data");
    public static ResultAction GetResultForRunner(Guid runnerId)
        => new(HttpMethod.Get, runnerId.ToString());
    /// <summary>
    /// The simulation id comes before 'all', so this yields the id then 'all'; DeleteAll has 'all'
    /// alone.
    /// </summary>
    public static ResultAction GetResultsForDefinition(Guid simulationId)
        => new(HttpMethod.Get, simulationId.ToString(), "all");

    public static ResultAction DeleteResultByID(Guid runnerId) => new(HttpMethod.Delete, runnerId.ToString());

    public static ResultAction DeleteAll() => new(HttpMethod.Delete, "all");
}
