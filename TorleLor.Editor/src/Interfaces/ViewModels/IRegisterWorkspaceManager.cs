/*
 * Declares a workspace manager property together with a method that registers one.
 */
namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IRegisterWorkspaceManager
{
    IEditorWorkspaceManager WorkspaceManager { get; }
    void RegisterWorkspaceManager(IEditorWorkspaceManager workspaceManager);
}
