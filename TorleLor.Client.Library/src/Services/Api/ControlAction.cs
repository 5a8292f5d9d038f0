/*
 * Builds the requests of the 'control' controller. Start and multi-start take a simulation
 * identifier string, stop and runner status take a runner Guid, and the overall status and the
 * finished list take no argument.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class ControlAction: ApiAction {

    private ControlAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }
    
    protected override string ControllerRoute { get; } = "control";

    public static ControlAction PostStart(string simulationIdentifier)
        => new (HttpMethod.Post, "start", simulationIdentifier);
    
    public static ControlAction PostMultiStart(string simulationIdentifier)
        => new (HttpMethod.Post, "start-multiple", simulationIdentifier);

    public static ControlAction PostStop(Guid runnerId)
        => new(HttpMethod.Post, "stop", runnerId.ToString());

    /// <summary>
    /// Shares the 'status' segment with GetStatus and differs from it only by the appended runner
    /// id.
    /// </summary>
    public static ControlAction GetStatusForRunner(Guid runnerId)
        => new(HttpMethod.Get, "status", runnerId.ToString());

    public static ControlAction GetStatus => new (HttpMethod.Get, "status");
    
    public static ControlAction GetFinished => new(HttpMethod.Get, "finished");
}
