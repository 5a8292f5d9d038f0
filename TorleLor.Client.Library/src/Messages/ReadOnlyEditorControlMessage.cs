using TorleLor.Editor.Models;
using TorleLor.Editor.Modules;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Messages;

/// <summary>
/// Message to open the <see cref="ReadOnlyEditorControl"/> and load a definition of a simulation
/// </summary>
/// <param name="ReadOnlyWorkspaceManager">The workspace (tree-structure) to show in the readonly editor</param>
/// <param name="FocusedEditorItemIdentifier">The identifier of the editor item that should be focused</param>
public record ReadOnlyEditorControlMessage(SimulationDefinitionDTO SimulationDefinitionDTO, ReadOnlyWorkspaceManager ReadOnlyWorkspaceManager, string FocusedEditorItemIdentifier = "")
{
}
