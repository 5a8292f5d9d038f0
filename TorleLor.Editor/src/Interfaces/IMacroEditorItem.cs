/*
 * Workspace item backed by a macro. It holds a display name, execution priority, generated SName,
 * model id, an optional template and instance, item data, issue state and IO lists. It also
 * resolves macro and output DK references from a clsCacheBase.
 */
using SiMon_Classes;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces;

public interface IMacroEditorItem : IEditorWorkspaceItem
{
    int ExecutionPriority { get; set; }
    string DisplayName { get; set; }
    
    string GeneratedSName { get; }
    
    Guid ModelId { get; set; }
    clsMacroVorlage? UsedMacroTemplate { get; }
    
    clsMacro? MacroInstance { get; }
    
    MacroItemData Data { get; set; }

    bool HasIssues { get; }
    string IssueText { get; }
    
    void SetMacroItemReference(clsCacheBase cache);
    void SetDKReferencesForOutputs(clsCacheBase cache);
    
    List<IIOElement> GetInputs();
    List<IIOElement> GetOutputs();
}
