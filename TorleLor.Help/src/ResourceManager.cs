using System.Text.RegularExpressions;
using SiMon_Common.Utility;
using TorleLor.Help.Utility;

namespace TorleLor.Help;

public partial class ResourceManager : IResourceManager
{
    public const string ProjectName = "TorleLor.Help";
    public const string PageResources = ProjectName + "." + "pages";
    public const string ResourceResources = ProjectName + "." + "resources";
    public const string CssResources = ResourceResources + "." + "css";
    public const string ImageResources = ResourceResources + "." + "images";
    public const string VideoResources = ResourceResources + "." + "videos";
    public const string ScriptsResources = ResourceResources + "." + "scripts";

    public DirectoryNode FindHtmlPages()
    {
        var allResources = AssemblyResourceDataProvider.GetResourceNames<ResourceManager>();
        var resourceNames = allResources
            .Where(x => x.StartsWith(PageResources) && x.EndsWith(".html"));
        var nodes = GetDirectoryStructureForResourcePrefix(resourceNames, PageResources, "html", 1);
        return nodes;
    }

    public ResourceNodes FindResources()
    {
        var allResources = AssemblyResourceDataProvider.GetResourceNames<ResourceManager>();
        var resourceNames = allResources
            .Where(x => x.StartsWith(ResourceResources));

        var root = new DirectoryNode
        {
            Name = "resources",
            Path = ResourceResources,
            LevelRelativeToRoot = 1,
            PathRelativeToRoot = "resources"
        };
        var level = root.LevelRelativeToRoot + 1;
        var cssResources = AddResourcesForPrefix(resourceNames, CssResources, root, "css", level);
        var scriptsResources = AddResourcesForPrefix(resourceNames, ScriptsResources, root, "scripts", level);
        var imageResources = GetDirectoryStructureForResourcePrefix(resourceNames, ImageResources, "images", level, root);
        var videoResources = GetDirectoryStructureForResourcePrefix(resourceNames, VideoResources, "videos", level, root);
        root.Nodes.Add(cssResources);
        root.Nodes.Add(scriptsResources);
        root.Nodes.Add(imageResources);
        root.Nodes.Add(videoResources);
        return new ResourceNodes(root);
    }

    private static DirectoryNode GetDirectoryStructureForResourcePrefix(
        IEnumerable<string> resourceNames,
        string prefix,
        string rootNodeName = "root",
        int levelRelativeToRoot = -1,
        DirectoryNode? parent = null)
    {
        var regex = PathAndFileNameRegex();
        var filtered = resourceNames
            .Where(x => x.StartsWith(prefix))
            .Select(x => new SplitResource(x, regex.Match(x)));
        var relativePath = parent != null ? parent.PathRelativeToRoot + "/" + rootNodeName : rootNodeName;
        var rootNode = new DirectoryNode
        {
            Name = rootNodeName,
            Path = prefix,
            LevelRelativeToRoot = levelRelativeToRoot,
            PathRelativeToRoot = relativePath
        };
        foreach (var (resource, match) in filtered)
        {
            if (!match.Success)
            {
                System.Diagnostics.Trace.TraceWarning($"Resource '{resource}' did not match regex");
                continue;
            }
            var filepath = match.Groups["filepath"].Value;
            var filename = match.Groups["filename"].Value;
            var extension = match.Groups["extension"].Value;
            var parsedFilename = $"{filename}.{extension}";

            var fileNode = new FileNode
            {
                ResourceFile = resource,
                Filename = parsedFilename,
                LevelRelativeToRoot = (rootNode.LevelRelativeToRoot + 1)
            };

            var relativeFilepath = RemovePrefix(filepath, prefix);
            var pathSegments = relativeFilepath.Split('.', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
            IntegratePathsIntoRootNode(rootNode, pathSegments, fileNode);
        }

        return rootNode;
    }

    private static DirectoryNode AddResourcesForPrefix(IEnumerable<string> resourceNames, string prefix, DirectoryNode parent,  string rootNodeName = "root", int relativeToRoot = 0)
    {
        var rootNode = new DirectoryNode
        {
            Name = rootNodeName,
            Path = prefix,
            LevelRelativeToRoot = relativeToRoot,
            PathRelativeToRoot = parent.PathRelativeToRoot + "/" +rootNodeName
        };

        var filtered = resourceNames
            .Where(x => x.StartsWith(prefix))
            .Select(x => new FileNode()
            {
                Filename = RemovePrefix(x, prefix),
                ResourceFile = x,
                LevelRelativeToRoot =  rootNode.LevelRelativeToRoot
            });
        rootNode.Nodes.AddRange(filtered);
        return rootNode;
    }

    private static void IntegratePathsIntoRootNode(DirectoryNode node, string[] pathSegments, FileNode fileNode)
    {
        if (pathSegments.Length == 0)
        {
            node.Nodes.Add(fileNode);
            fileNode.LevelRelativeToRoot = node.LevelRelativeToRoot;
            return;
        }
        var currentSegment = pathSegments[0];
        var remainingSegments = pathSegments.Skip(1).ToArray();

        var existingNode = node.Nodes.OfType<DirectoryNode>().FirstOrDefault(x => x.Name.Equals(currentSegment));
        if (existingNode == null)
        {
            var newNode = new DirectoryNode
            {
                Name = currentSegment,
                Path = node.Path + "." + currentSegment,
                LevelRelativeToRoot = node.LevelRelativeToRoot + 1,
                PathRelativeToRoot = node.PathRelativeToRoot + "/" + currentSegment
            };
            node.Nodes.Add(newNode);
            existingNode = newNode;
        }

        IntegratePathsIntoRootNode(existingNode, remainingSegments, fileNode);
    }

    private static string RemovePrefix(string resource, string prefix)
    {
        if (string.IsNullOrWhiteSpace(resource))
            return resource;

        if (!resource.StartsWith(prefix))
            return resource;

        var removed = resource.Replace(prefix, "");
        if (removed.StartsWith('.'))
            removed = removed[1..];
        return removed;

    }

    [GeneratedRegex("^(?<filepath>[\\w\\-\\.]+?)?\\.?(?<filename>[\\w\\-]+)\\.(?<extension>[\\w]+)$")]
    private static partial Regex PathAndFileNameRegex();
}
