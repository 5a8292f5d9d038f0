/*
 * Rewrites placeholders in one file's content using the resource tree.
 */
namespace TorleLor.Help.Utility;

public interface IResourceReplacer
{
	string ApplyAll(FileNode node, string input, ResourceNodes resources);
}
