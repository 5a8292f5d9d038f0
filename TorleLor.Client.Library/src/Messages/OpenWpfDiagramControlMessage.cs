using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.Messages;

/// <summary>
/// Message used to trigger opening the wpf diagram control and loading a certain diagram
/// </summary>
/// <param name="Description">The description of this diagram</param>
/// <param name="DiagramData">The actual content of the diagram</param>
public record OpenWpfDiagramControlMessage(string Description, DiagramData DiagramData)
{
}
