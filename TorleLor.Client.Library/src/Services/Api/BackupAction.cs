/*
 * Builds the one request of the 'backup' controller, a POST to 'create', returning a new instance
 * on every read of Create.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class BackupAction: ApiAction {
    private BackupAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }
    
    protected override string ControllerRoute { get; } = "backup";

    public static BackupAction Create => new(HttpMethod.Post, "create");
}
