/*
 * Replaces the literal {{images}}, {{videos}}, {{scripts}} and {{css}} placeholders in a file's
 * text with relative paths to the matching resource directories. Each path is made of one "../"
 * per level of the file's depth below the root, followed by the directory's PathRelativeToRoot.
 */
using System.Text.RegularExpressions;

namespace TorleLor.Help.Utility;

public partial class ResourceReplacer : IResourceReplacer
{
	/// <summary>
	/// The four replacements run in a fixed order, each on the previous result. Because
	/// BuildRelativePath is evaluated before Replace, any missing resource directory throws even
	/// when the input has no placeholder for it.
	/// </summary>
	public string ApplyAll(FileNode node, string input, ResourceNodes resources)
	{
		input = ApplyImageReplaces(node, input, resources.Images);
		input = ApplyVideoReplaces(node, input, resources.Videos);
		input = ApplyScriptsReplaces(node, input, resources.Scripts);
		input = ApplyCssReplaces(node, input, resources.Css);

		return input;
	}

	private static string ApplyImageReplaces(FileNode node, string input, DirectoryNode? resourceNode)
	{
		return ImageRegex().Replace(input, BuildRelativePath(node, resourceNode));
	}

	private static string ApplyVideoReplaces(FileNode node, string input, DirectoryNode? resourceNode)
	{
		return VideoRegex().Replace(input, BuildRelativePath(node, resourceNode));
	}

	private static string ApplyScriptsReplaces(FileNode node, string input, DirectoryNode? resourceNode)
	{
		return ScriptsRegex().Replace(input, BuildRelativePath(node, resourceNode));
	}

	private static string ApplyCssReplaces(FileNode node, string input, DirectoryNode? resourceNode)
	{
		return CssRegex().Replace(input, BuildRelativePath(node, resourceNode));
	}

	/// <summary>
	/// Throws when the directory is null. Otherwise it concatenates the prefix and the
	/// root-relative path, so a file at level 2 gets "../../" followed by the directory's
	/// PathRelativeToRoot.
	/// </summary>
	private static string BuildRelativePath(FileNode node, DirectoryNode? resourceNode)
	{
		if (resourceNode == null) throw new InvalidOperationException("Resource node was null");

		string prefix = GenerateRelativePathPrefix(node);
		string resourcePath = resourceNode.PathRelativeToRoot;

		return prefix + resourcePath;
	}

	/// <summary>
	/// A level of 0 yields an empty prefix, and the loop runs zero times for any level below that.
	/// </summary>
	private static string GenerateRelativePathPrefix(FileNode node)
	{
		var prefix = new System.Text.StringBuilder();
		for (int i = 0; i < node.LevelRelativeToRoot; i++)
		{
			prefix.Append("../");
		}

		return prefix.ToString();
	}

	/// <summary>
	/// Each pattern matches its placeholder literally, including the double braces, and is
	/// case-sensitive.
	/// </summary>
	[GeneratedRegex(@"\{\{images\}\}")]
	private static partial Regex ImageRegex();

	[GeneratedRegex(@"\{\{videos\}\}")]
	private static partial Regex VideoRegex();

	[GeneratedRegex(@"\{\{scripts\}\}")]
	private static partial Regex ScriptsRegex();

	[GeneratedRegex(@"\{\{css\}\}")]
	private static partial Regex CssRegex();
}
