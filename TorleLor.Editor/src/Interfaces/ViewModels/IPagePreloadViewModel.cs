/*
 * Declares a view model that receives PreloadPagesMessage and holds an optional current workspace.
 */
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IPagePreloadViewModel : 
    IRecipient<PreloadPagesMessage>
{
    IEditorWorkspace? CurrentWorkspace { get; set; }
}
