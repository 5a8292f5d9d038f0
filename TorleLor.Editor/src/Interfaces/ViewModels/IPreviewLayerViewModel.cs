/*
 * Declares the preview layer, which needs a workspace manager registered. It receives selection
 * messages for four kinds of preview item. It holds the previewed item, its optional position and
 * its visibility, and offers a reset command.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Models;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IPreviewLayerViewModel : 
    IRegisterWorkspaceManager,
    IRecipient<DatakonfigPreviewItemSelectedMessage>,
    IRecipient<MacroTemplatePreviewItemSelectedMessage>,
    IRecipient<TextAnnotationPreviewItemSelectedMessage>,
    IRecipient<ImageAnnotationPreviewItemSelectedMessage>
{
    Point2D? CurrentPreviewItemPosition { get; set; }
    IEditorWorkspaceItem? CurrentPreviewItem { get; set; }
    bool IsPreviewLayerVisible { get; set; }
    IRelayCommand ResetPreviewCommand { get; }
}
