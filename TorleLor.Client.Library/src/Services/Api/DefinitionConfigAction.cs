/*
 * Builds the requests of the 'configs/definition' controller. Each Guid overload converts its ids
 * with ToString and either forwards to a string overload or builds the same segments directly, so
 * Guid and string callers reach identical routes. Reads carry zero to two segments, and deletes
 * one or two.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class DefinitionConfigAction: ApiAction {
    private DefinitionConfigAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "configs/definition";
    
    public static DefinitionConfigAction Upsert() => new (HttpMethod.Post, "upsert");
    public static DefinitionConfigAction GetAll() => new (HttpMethod.Get);

    public static DefinitionConfigAction GetAllForID(Guid definitionId) => GetAllForID(definitionId.ToString());
    
    public static DefinitionConfigAction GetAllForID(string definitionId) => new (HttpMethod.Get, definitionId);

    public static DefinitionConfigAction GetSingleForID(Guid definitionId, string configIdentifier)
        => GetSingleForID(definitionId.ToString(), configIdentifier);

    public static DefinitionConfigAction GetSingleForID(Guid definitionId, Guid configId)
        => GetSingleForID(definitionId.ToString(), configId.ToString());
    
    public static DefinitionConfigAction GetSingleForID(string definitionId, string configIdOrIdentifier)
        => new (HttpMethod.Get, definitionId, configIdOrIdentifier);

    /// <summary>
    /// Puts both arguments in as two segments, the same shape Delete(Guid, Guid) builds from two
    /// ids.
    /// </summary>
    public static DefinitionConfigAction Delete(string configId, string identifier)
        => new (HttpMethod.Delete, configId, identifier);
    
    public static DefinitionConfigAction Delete(Guid configId)
        => Delete(configId.ToString());
    
    public static DefinitionConfigAction Delete(string configId)
        => new (HttpMethod.Delete, configId);
    
    public static DefinitionConfigAction Delete(Guid definitionId, Guid configId)
        => new (HttpMethod.Delete, definitionId.ToString(), configId.ToString());

    /// <summary>
    /// Joins 'all/' and the id into one segment; a null id concatenates as empty, giving 'all/'.
    /// </summary>
    public static DefinitionConfigAction DeleteAllForId(string id) => new (HttpMethod.Delete, "all/" + id);
    
    /// <summary>
    /// Carries only the literal 'all', so passing 'all' as the config id to Delete(string) builds
    /// the same request.
    /// </summary>
    public static DefinitionConfigAction DeleteAll() => new (HttpMethod.Delete, "all");
}
