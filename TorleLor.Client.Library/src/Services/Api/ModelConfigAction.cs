/*
 * Builds the requests of the 'configs/model' controller: upsert, reading all configs or those of
 * one model, and deleting one config or all of a model's configs.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class ModelConfigAction: ApiAction {
    private ModelConfigAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }
    
    protected override string ControllerRoute { get; } = "configs/model";

    public static ModelConfigAction Upsert() => new (HttpMethod.Post, "upsert");
    public static ModelConfigAction GetAll() => new (HttpMethod.Get);
    
    public static ModelConfigAction GetAllForModelId(Guid modelId) => new (HttpMethod.Get, modelId.ToString());

    public static ModelConfigAction Delete(Guid configId) => new(HttpMethod.Delete, configId.ToString());
    
    /// <summary>
    /// 'all' and the model id go in as two separate segments.
    /// </summary>
    public static ModelConfigAction DeleteAllForModelId(Guid modelId) => new (HttpMethod.Delete, "all", modelId.ToString());
}
