/*
 * Builds the GET requests of the 'resources' controller for simulations and simulation models,
 * their display forms, searches and configuration, plus one POST to 'update'. Single-item routes
 * place the identifier between the collection segment ('simulations' or 'models') and an optional
 * suffix. The matching collection routes leave the identifier out.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class ResourceAction: ApiAction {
    private ResourceAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "resources";
    
    public static ResourceAction GetSimulations => new(HttpMethod.Get, "simulations");
    public static ResourceAction GetSimulationModels => new(HttpMethod.Get, "models");
    public static ResourceAction GetSimulationModelDisplays => new(HttpMethod.Get, "models", "display");

    public static ResourceAction GetSimulation(string identifier) => new(HttpMethod.Get, "simulations", identifier);
    /// <summary>
    /// An identifier of 'display' gives the same segments as GetSimulationModelDisplays.
    /// Identifiers of 'configuration' or 'full-configuration' likewise match the model collection
    /// configuration routes.
    /// </summary>
    public static ResourceAction GetSimulationModel(string identifier) => new(HttpMethod.Get, "models", identifier);
    public static ResourceAction GetSimulationModelDisplay(string identifier) => new(HttpMethod.Get, "models", identifier, "display");

    /// <summary>
    /// The search pattern is passed unchanged as the last segment.
    /// </summary>
    public static ResourceAction GetSearchResultsForSimulations(string searchPattern)
        => new(HttpMethod.Get, "search", "simulations", searchPattern);
    public static ResourceAction GetSearchResultsForModels(string searchPattern)
        => new(HttpMethod.Get, "search", "models", searchPattern);

    public static ResourceAction GetConfigurationForSimulation(string identifier)
        => new(HttpMethod.Get, "simulations", identifier, "configuration");
    
    public static ResourceAction GetConfigurationPropertiesForModel(string identifier)
        => new(HttpMethod.Get, "models", identifier, "configuration");

    public static ResourceAction GetConfigurationPropertiesForModels => new(HttpMethod.Get, "models", "configuration");

    public static ResourceAction GetFullConfigurationForModel(string identifier)
        => new(HttpMethod.Get, "models", identifier, "full-configuration");

    public static ResourceAction GetFullConfigurationForModels => new(HttpMethod.Get, "models", "full-configuration");

    public static ResourceAction PostUpdateRequest => new(HttpMethod.Post, "update");
}
