/*
 * Wraps a resource root and picks out its css, images, videos and scripts subdirectories for the
 * replacer's placeholder rewriting.
 */
namespace TorleLor.Help.Utility;

public class ResourceNodes
{
	public DirectoryNode? Css { get; }

	public DirectoryNode? Images { get; }

	public DirectoryNode? Videos { get; }

	public DirectoryNode? Scripts { get; }

	public DirectoryNode ResourceRoot { get; }

	public ResourceNodes(DirectoryNode resourceRoot)
	{
		ResourceRoot = resourceRoot;
		// Only direct children are searched, names must match exactly, and the first match wins. A
		// missing directory leaves its property null, which makes the replacer throw.
		Css = resourceRoot.Nodes.OfType<DirectoryNode>().FirstOrDefault(x => x.Name.Equals("css"));
		Images = resourceRoot.Nodes.OfType<DirectoryNode>().FirstOrDefault(x => x.Name.Equals("images"));
		Videos = resourceRoot.Nodes.OfType<DirectoryNode>().FirstOrDefault(x => x.Name.Equals("videos"));
		Scripts = resourceRoot.Nodes.OfType<DirectoryNode>().FirstOrDefault(x => x.Name.Equals("scripts"));
	}
}
