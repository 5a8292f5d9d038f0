/*
 * Builds the requests of the 'definitions' controller: listing, fetching one definition by Guid
 * with or without its pages, creating, updating and deleting.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class SimulationDefinitionAction: ApiAction {
    private SimulationDefinitionAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "definitions";
    
    /// <summary>
    /// This property is expression-bodied, like Create and DeleteAll, so each read gives a new
    /// instance.
    /// </summary>
    public static SimulationDefinitionAction GetAll => new (HttpMethod.Get);
    
    public static SimulationDefinitionAction GetById(Guid identifier)
        => new (HttpMethod.Get, identifier.ToString());
    public static SimulationDefinitionAction GetByIdWithPages(Guid identifier)
        => new (HttpMethod.Get, identifier.ToString(), "pages");

    public static SimulationDefinitionAction Create => new (HttpMethod.Post, "create");
    
    /// <summary>
    /// Takes a string rather than a Guid and places it after 'update'.
    /// </summary>
    public static SimulationDefinitionAction Update(string identifier)
        => new (HttpMethod.Post, "update", identifier);
    

    public static SimulationDefinitionAction DeleteAll => new(HttpMethod.Delete, "all");

    /// <summary>
    /// An identifier of 'all' builds the same request as DeleteAll.
    /// </summary>
    public static SimulationDefinitionAction DeleteSingle(string identifier)
        => new(HttpMethod.Delete, identifier);
}
