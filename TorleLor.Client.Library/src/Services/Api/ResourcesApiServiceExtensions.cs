/*
 * Extension methods that copy a RouteResult and append one query-string flag to its route, keeping
 * the HTTP method. QueryHelpers.AddQueryString adds "?" or "&" depending on whether the route
 * already has a query, so the calls can be chained.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.WebUtilities;

namespace TorleLor.Client.Library.Services.Api;

public static class ResourcesApiServiceExtensions
{
    /// <summary>
    /// Shared, fixed parameter set; IncludeMetaData can only turn the editor metadata flag on.
    /// </summary>
    private static readonly Dictionary<string, string> _IncludeMetaData =
        new()
        {
            { "includeEditorMetaData", "true" }
        };


    public static RouteResult IncludeMetaData(this RouteResult result)
        => new (
                httpMethod: result.HttpMethod,
                route: QueryHelpers.AddQueryString(result.Route, _IncludeMetaData)
                );

    /// <summary>
    /// For example, a route "api/items" with value true becomes
    /// "api/items?includeDisplayData=true".
    /// </summary>
    public static RouteResult IncludeDisplayData(this RouteResult result, bool value)
        => new (
                httpMethod: result.HttpMethod,
                route: QueryHelpers.AddQueryString(result.Route, IncludeDisplayData(value))
                );
    public static RouteResult IncludOnlyItemsWithData(this RouteResult result, bool value)
        => new (
                httpMethod: result.HttpMethod,
                route: QueryHelpers.AddQueryString(result.Route, IncludeOnlyItemsWithData(value))
                );


    /// <summary>
    /// The helpers write lowercase "true"/"false" themselves rather than using bool.ToString, which
    /// would give "True"/"False".
    /// </summary>
    private static Dictionary<string, string> IncludeOnlyItemsWithData(bool value)
        => new () { { "includeOnlyItemsWithData",  value ? "true" : "false" } };

    private static Dictionary<string, string> IncludeDisplayData(bool value)
        => new () { { "includeDisplayData",  value ? "true" : "false" } };
}
