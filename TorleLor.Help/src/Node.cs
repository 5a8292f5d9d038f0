namespace TorleLor.Help;

public class Node : INode
{
    public int LevelRelativeToRoot { get; set; }
}

public class DirectoryNode : Node
{
    public string Name { get; set; } = string.Empty;
    public List<INode> Nodes { get; set; } = new();
    public string Path { get; set; } = string.Empty;
    public string PathRelativeToRoot { get; set; } = string.Empty;
}

public class FileNode : Node
{
    public string ResourceFile { get; set; } = string.Empty;
    public string Filename { get; set; } = string.Empty;
}

public record SplitResource(
        string Resource,
        System.Text.RegularExpressions.Match Match
    );
