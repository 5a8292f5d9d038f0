using Microsoft.Extensions.DependencyInjection;
using TorleLor.Help.Utility;

namespace TorleLor.Help;

public class ResourceExtractor
{
    private readonly ServiceProvider _Provider;

    public ResourceExtractor()
    {
        _Provider = BuildServiceProvider();
    }

    private static ServiceProvider BuildServiceProvider()
    {
        var services = new ServiceCollection();
        services.AddSingleton<INodeWriter, NodeWriter>();
        services.AddSingleton<IResourceManager, ResourceManager>();
        services.AddSingleton<IResourceReader, ResourceReader>();
        services.AddSingleton<IResourceReplacer, ResourceReplacer>();
        return services.BuildServiceProvider();
    }

    public void ExtractTo(string targetPath)
    {
        var writer = _Provider.GetRequiredService<INodeWriter>();
        writer.WriteNodes(targetPath);
    }
}
