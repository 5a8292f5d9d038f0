namespace TorleLor.Help;

/// <summary>
/// An entry of a directory tree: either a <see cref="DirectoryNode"/> or a <see cref="FileNode"/>.
/// The level counts the folders between the output root and the entry.
/// </summary>
public interface INode
{
    int LevelRelativeToRoot { get; set; }
}
