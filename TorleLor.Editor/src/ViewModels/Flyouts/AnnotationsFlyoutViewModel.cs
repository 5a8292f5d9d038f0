/*
 * Offers annotation choices in a flyout and announces the chosen one over the messenger. Plain
 * text is announced at once. For an image, the file names found in the configured Paths:Thumbnails
 * folder are shown in a value-selection dialog, and the first chosen name is sent on. An empty
 * folder list, a dialog result outside its T0 case, or an empty pick ends the command with no
 * message.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models.Flyouts;
using TorleLor.Editor.Utility;

namespace TorleLor.Editor.ViewModels.Flyouts;

public partial class AnnotationsFlyoutViewModel : ItemMenuFlyoutViewModel
{
    public override EditorItemFlyoutMenuType FlyoutMenuType => EditorItemFlyoutMenuType.Annotations;

    private readonly IBasicDialogService _DialogService;
    private readonly IConfiguration _Configuration;
    
    [ObservableProperty]
    private ObservableCollection<AnnotationFlyoutMenuOption> _FlyoutOptions;
    
    public AnnotationsFlyoutViewModel(IBasicDialogService dialogService, IConfiguration configuration)
    {
        // Options come from FlyoutMenuItems once, at construction.
        FlyoutOptions = [..FlyoutMenuItems.GetAnnotationMenuActions()];
        _DialogService = dialogService;
        _Configuration = configuration;
    }
    
    [RelayCommand]
    private async Task ExecuteMenuOption(AnnotationFlyoutMenuOption? option)
    {
        if (option is null)
            return;

        var action = option.FlyoutAction;
        Trace.TraceInformation($"Menu option {action} has been selected");

        switch (action)
        {
            case AnnotationFlyoutAction.SimpleText:
                Messenger.Send(new TextAnnotationPreviewItemSelectedMessage());
                break;
            
            case AnnotationFlyoutAction.Image:
                
                // Only file names are offered and returned, so the message carries a name like
                // logo.png, not the full path.
                var dialogElements = FetchAvailableImagesForDialogue();
                if(dialogElements is null || dialogElements.Count <= 0)
                    return;
                
                var dialogResult = 
                    await _DialogService.SendValueSelectionRequest(dialogElements, null, false,
                        "Select the filename of the image you want to display on the editor.", "Image selection");
                
                // Only a result in its T0 case carries the selected values; any other case ends
                // the command.
                if(dialogResult is null || !dialogResult.IsT0)
                    return;
                
                var selectionResult = dialogResult.AsT0;
                if(selectionResult is null || selectionResult.Count is 0)
                    return;
                
                // When several values are chosen, only the first is used.
                var selectedItem = selectionResult.FirstOrDefault();
                if(string.IsNullOrWhiteSpace(selectedItem))
                    return;
                
                Messenger.Send(new ImageAnnotationPreviewItemSelectedMessage(selectedItem));
                break;
        }
    }
    
    /// <summary>
    /// Lists top-level files only, since GetFiles is called without a search option; for an entry
    /// thumbs/logo.png, the name logo.png is added. A missing setting or folder yields an empty
    /// list, which the caller treats like having no images.
    /// </summary>
    private List<string>? FetchAvailableImagesForDialogue()
    {
        var thumbnailPath = _Configuration["Paths:Thumbnails"];
        if (string.IsNullOrWhiteSpace(thumbnailPath))
            return [];
        
        if (!Directory.Exists(thumbnailPath))
            return [];
        var files = Directory.GetFiles(thumbnailPath);
        if (files.Length is 0)
            return [];
        
        List<string> filenames = [];
        foreach (var file in files)
        {
            var filename = Path.GetFileName(file);
            if (string.IsNullOrWhiteSpace(filename))
            {
                continue;
            }
            
            filenames.Add(filename);
        }

        return filenames;
    }
}
