/*
 * Declares the main menu's side-menu open state, a full-access flag and workspace-manager
 * registration.
 */
using SiMon_Common.Models;
using TorleLor.Editor.Messages;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IMacroEditorMainMenuViewModel
{
    void RegisterWorkspaceManager(IEditorWorkspaceManager manager);
    bool IsSideMenuOpen { get; set; }
    bool HasFullAccess { get; set; }
}
