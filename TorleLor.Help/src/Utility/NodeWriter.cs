/*
 * Copies a tree of HTML pages and a tree of resources into a target directory, recreating each
 * directory level on disk. Every file node is fetched from the resource reader by its ResourceFile
 * name. Image and video extensions are copied as raw bytes. Any other file is read as text, has
 * its placeholders rewritten by the replacer, and is then written. Files whose content comes back
 * null or empty are skipped with a trace warning instead of being written.
 */
using System.Diagnostics;

namespace TorleLor.Help.Utility;

public class NodeWriter : INodeWriter
{
	private readonly IResourceManager _ResourceManager;
	private readonly IResourceReplacer _ResourceReplacer;
	private readonly IResourceReader _ResourceReader;

	public NodeWriter(IResourceManager resourceManager, IResourceReplacer resourceReplacer, IResourceReader resourceReader)
	{
		_ResourceManager = resourceManager;
		_ResourceReplacer = resourceReplacer;
		_ResourceReader = resourceReader;
	}

	/// <summary>
	/// Loads both trees from the resource manager and hands them to the overload below. Callers
	/// that already hold the trees can call that overload directly.
	/// </summary>
	public void WriteNodes(string targetPath)
	{
		DirectoryNode pages = _ResourceManager.FindHtmlPages();
		ResourceNodes resources = _ResourceManager.FindResources();

		WriteNodes(targetPath, pages, resources);
	}

	public void WriteNodes(string targetPath, DirectoryNode htmlPages, ResourceNodes resources)
	{
		// A blank or whitespace target path makes the whole call a no-op. CreateDirectory also
		// creates any missing parent folders.
		if (string.IsNullOrWhiteSpace(targetPath)) return;
		if(!Directory.Exists(targetPath)) Directory.CreateDirectory(targetPath);

		// Resources are written before the pages, and both trees go under the same targetPath.
		WriteNodeContent(targetPath, resources);
		WriteNodeContent(targetPath, htmlPages, resources);
	}

	/// <summary>
	/// Writes the resource root as a folder named after root.Name. Its own files are written first,
	/// then each subdirectory is written recursively through the overload below.
	/// </summary>
	private void WriteNodeContent(string targetPath, ResourceNodes resources)
	{
		DirectoryNode root = resources.ResourceRoot;
		// .../target/resource/
		string currentLevelName = Path.Combine(targetPath, root.Name);
		if (!Directory.Exists(currentLevelName)) Directory.CreateDirectory(currentLevelName);

		foreach (FileNode fileNode in root.Nodes.OfType<FileNode>())
		{
			// ../target/resource/css/theme.css
			ReplaceAndWriteFileNode(currentLevelName, fileNode, resources);
		}

		foreach (DirectoryNode childNode in root.Nodes.OfType<DirectoryNode>())
		{
			// ../target/resource/css/...
			WriteNodeContent(currentLevelName, childNode, resources);
		}
	}

	/// <summary>
	/// Recursive step: creates targetPath/node.Name, writes that node's files into it, then
	/// recurses into each child with the new folder as the target, so the disk layout mirrors the
	/// node tree.
	/// </summary>
	private void WriteNodeContent(string targetPath, DirectoryNode node, ResourceNodes resources)
	{
		// ../target/resource/css/
		string currentLevelName = Path.Combine(targetPath, node.Name);
		if (!Directory.Exists(currentLevelName)) Directory.CreateDirectory(currentLevelName);

		foreach (FileNode fileNode in node.Nodes.OfType<FileNode>())
		{
			// ../target/resources/css/theme.css
			ReplaceAndWriteFileNode(currentLevelName, fileNode, resources);
		}

		foreach (DirectoryNode childNode in node.Nodes.OfType<DirectoryNode>())
		{
			// ../target/resources/css/...
			WriteNodeContent(currentLevelName, childNode, resources);
		}
	}

	/// <summary>
	/// The copy mode is chosen from the extension of ResourceFile, the name given to the reader,
	/// not from Filename, the name written on disk.
	/// </summary>
	private void ReplaceAndWriteFileNode(string targetPath, FileNode fileNode, ResourceNodes resources)
	{
		string resourceName = fileNode.ResourceFile;

		if (resourceName.UseByteCopy())
		{
			ReadAndWriteFileNodeAsBytes(targetPath, fileNode);
		}
		else
		{
			ReplaceAndWriteFileNodeAsString(targetPath, fileNode, resources);
		}
	}

	/// <summary>
	/// Any exception from the replacer propagates, for example when a resource directory it needs
	/// is null, and it stops the remaining writes.
	/// </summary>
	private void ReplaceAndWriteFileNodeAsString(string targetPath, FileNode fileNode, ResourceNodes resources)
	{
		string resourceName = fileNode.ResourceFile;

		// ../resource/png/simon_add_new.png
		string? content = _ResourceReader.ReadResourceContent(resourceName);
		// Whitespace-only content is also skipped, so no empty file gets created.
		if (string.IsNullOrWhiteSpace(content))
		{
			Trace.TraceWarning($"Did not copy resource file '{resourceName}', because it was null or empty");
			return;
		}

		// Replace content
		string replaced = _ResourceReplacer.ApplyAll(fileNode, content, resources);

		if (string.IsNullOrWhiteSpace(replaced))
		{
			Trace.TraceWarning($"Did not copy resource file '{resourceName}', because it was null or empty after replacing");
			return;
		}

		string writePath = Path.Combine(targetPath, fileNode.Filename);
		// WriteAllText overwrites any file already at writePath.
		File.WriteAllText(writePath, replaced);
	}

	/// <summary>
	/// The bytes are written unchanged, with no placeholder replacement.
	/// </summary>
	private void ReadAndWriteFileNodeAsBytes(string targetPath, FileNode fileNode)
	{
		string resourceName = fileNode.ResourceFile;

		// ../resource/png/simon_add_new.png
		byte[]? content = _ResourceReader.ReadResourceContentAsBytes(resourceName);
		if (content == null || content.Length == 0)
		{
			Trace.TraceWarning($"Did not copy resource file '{resourceName}', because it was null or empty");
			return;
		}

		string writePath = Path.Combine(targetPath, fileNode.Filename);
		File.WriteAllBytes(writePath, content);
	}
}
