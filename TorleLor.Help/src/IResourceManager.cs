/*
 * Declares the source of the HTML page tree and the resource tree.
 */
using TorleLor.Help.Utility;

namespace TorleLor.Help;

public interface IResourceManager
{
	DirectoryNode FindHtmlPages();
	ResourceNodes FindResources();
}
