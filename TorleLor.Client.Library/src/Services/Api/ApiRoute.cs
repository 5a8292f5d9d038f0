/*
 * Builds an HTTP method and a relative route through a fluent chain.
 * ApiRoute.ToController.For.<controller> gives a RouteBuilder typed to that controller's action
 * class, and UsingAction turns one action into a RouteResult. Each ApiAction subclass supplies its
 * controller segment, and its constructor puts that segment first, joins all segments with '/' and
 * rejects any whitespace. ForCustom accepts action classes not listed in ApiController.
 */
namespace TorleLor.Client.Library.Services.Api;

using System.Diagnostics;
using System.Text.RegularExpressions;

internal static class ApiRouteExample
{
    /// <summary>
    /// Writes the method and route of two built-in actions and one custom action to the trace,
    /// using both the RouteResult properties and tuple deconstruction.
    /// </summary>
    public static void Example()
    {
        var routeResult = ApiRoute.ToController.For.DataSources.UsingAction(DatasourceAction.GetAllDataReader);
        
        Trace.TraceInformation($"Http request was: {routeResult.HttpMethod}");
        Trace.TraceInformation($"Route was: {routeResult.Route}");

        var (method, route) = ApiRoute.ToController.For.DataSources.UsingAction(
            DatasourceAction.GetDataReaderByIdentifier(Guid.NewGuid()));
        
        Trace.TraceInformation($"Http request was: {method}");
        Trace.TraceInformation($"Route was: {route}");

        ApiRoute.ToController.ForCustom<CustomAction>()
            .UsingAction(CustomAction.GetTest);
    }

    public class CustomAction : ApiAction
    {
        public CustomAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments)
        {
        }

        protected override string ControllerRoute => "custom";

        /// <summary>
        /// Builds a GET action whose Route is "custom/get-test".
        /// </summary>
        public static CustomAction GetTest => new CustomAction(HttpMethod.Get, "get-test");
    }
}

public static class ApiRoute
{
    public static ApiRouteSyntax ToController => new ApiRouteSyntax();

    public class ApiRouteSyntax
    {
        public ApiController For => new ApiController();

        /// <summary>
        /// Creates the builder through reflection. The object is a
        /// RouteBuilder&lt;TRouteController&gt;, the same type the properties of ApiController
        /// return.
        /// </summary>
        public RouteBuilder<TRouteController> ForCustom<TRouteController>() where TRouteController : ApiAction
        {
            var genericBuilderType = typeof(RouteBuilder<>);
            var genericApiActionType = typeof(TRouteController);
            
            var builderType = genericBuilderType.MakeGenericType(genericApiActionType);
            
            var builder = (RouteBuilder<TRouteController>) Activator.CreateInstance(builderType)!;

            return builder;
        }   
    }

    /// <summary>
    /// Each property returns a new builder, so repeated access shares no state.
    /// </summary>
    public class ApiController
    {
        public RouteBuilder<HeartbeatAction> Heartbeat => new RouteBuilder<HeartbeatAction>();
        public RouteBuilder<DatasourceAction> DataSources => new RouteBuilder<DatasourceAction>();
        public RouteBuilder<ImageAction> Images => new RouteBuilder<ImageAction>();
        public RouteBuilder<SimulationDefinitionAction> SimulationDefinitions => new RouteBuilder<SimulationDefinitionAction>();
        public RouteBuilder<ResourceAction> Resources => new RouteBuilder<ResourceAction>();
        public RouteBuilder<DefinitionConfigAction> DefinitionConfigs => new RouteBuilder<DefinitionConfigAction>();
        public RouteBuilder<ModelConfigAction> ModelConfigs => new RouteBuilder<ModelConfigAction>();
        public RouteBuilder<ResultAction> Results => new RouteBuilder<ResultAction>();
        public RouteBuilder<ControlAction> Controls => new RouteBuilder<ControlAction>();
        public RouteBuilder<AuthenticateAction> Authentication => new RouteBuilder<AuthenticateAction>();
        public RouteBuilder<BackupAction> Backup => new RouteBuilder<BackupAction>();
        public RouteBuilder<AuthAction> Auth => new RouteBuilder<AuthAction>();
        public RouteBuilder<PageHistoryAction> PageHistory => new RouteBuilder<PageHistoryAction>();
        public RouteBuilder<FeedbackAction> Feedback => new RouteBuilder<FeedbackAction>();
    }
}

/// <summary>
/// Build sets only HttpMethod and Route, so Content stays null and HasContent stays false until a
/// caller sets them.
/// </summary>
public class RouteResult
{
    public HttpMethod HttpMethod { get; init; }
    public string Route { get; init; }
    public bool HasContent { get; set; }
    public HttpContent? Content { get; set; }
    
    public RouteResult(HttpMethod httpMethod, string route)
    {
        HttpMethod = httpMethod;
        Route = route;
    }

    /// <summary>
    /// Allows "var (method, route) = result;", as used in the example.
    /// </summary>
    public void Deconstruct(out HttpMethod method, out string route)
    {
        method = HttpMethod;
        route = Route;
    }
}

public class RouteBuilder<T> where T : ApiAction
{
    public RouteResult UsingAction(T action) => Build(action);

    protected static RouteResult Build(ApiAction action) => new RouteResult(action.HttpMethod, action.Route);
}

public abstract partial class ApiAction
{
    /// <summary>
    /// ControllerRoute is read here, during base construction, before the derived constructor body
    /// runs. An override must therefore return a value that does not depend on the subclass's own
    /// instance state.
    /// </summary>
    protected ApiAction(HttpMethod httpMethod, params string[] routeSegments)
    {
        HttpMethod = httpMethod;
        Route = PrependController(routeSegments);
    }

    public HttpMethod HttpMethod { get; protected set; }
    public string Route { get; protected set; }
    protected abstract string ControllerRoute { get; }

    /// <summary>
    /// For example, controller "heartbeat" with segment "health" gives the array ["heartbeat",
    /// "health"], which joins to "heartbeat/health".
    /// </summary>
    protected string PrependController(params string[] routeSegments)
    {
        var prependedToList = routeSegments
            .Prepend(ControllerRoute)
            .ToArray();

        return Combine(prependedToList);
    }

    [GeneratedRegex(@"\s")]
    private static partial Regex WhitespaceRegex();
    /// <summary>
    /// Caches the generated regex instance for reuse by Combine.
    /// </summary>
    private static Regex _WhitespaceRegex = WhitespaceRegex();

    /// <summary>
    /// Any segment containing a whitespace character throws InvalidOperationException. Because this
    /// runs from the constructor, the throw happens when the action is created.
    /// </summary>
    protected static string Combine(params string[] routeSegments)
    {
        foreach (var whitespaceSegment in routeSegments.Where(x => _WhitespaceRegex.IsMatch(x)))
        {
            throw new InvalidOperationException("Found whitespace in segment, which is not allowed");
        }

        return string.Join('/', routeSegments);
    }
}
