/*
 * Lists the heartbeat controller's actions: each static property returns a new GET action. With no
 * segment the route is "heartbeat", otherwise "heartbeat/config" or "heartbeat/health". The
 * constructor is private, so these three are the only heartbeat actions.
 */
namespace TorleLor.Client.Library.Services.Api;

public class HeartbeatAction : ApiAction
{
    /// <inheritdoc />
    private HeartbeatAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments)
    {
    }

    protected override string ControllerRoute => "heartbeat";

    public static HeartbeatAction CheckHeartbeat => new(HttpMethod.Get);
    public static HeartbeatAction GetApiConfiguration => new(HttpMethod.Get, "config");
    public static HeartbeatAction GetApiHealth => new(HttpMethod.Get, "health");
}
