/*
 * Writes page and resource trees into a target directory.
 */
namespace TorleLor.Help.Utility;

public interface INodeWriter
{
	void WriteNodes(string targetPath);
	void WriteNodes(string targetPath, DirectoryNode htmlPages, ResourceNodes resources);
}
