/*
 * Builds the workspace items the editor places on a page: data configuration items, macro items,
 * text annotations and image annotations, each given the shared messenger. Macro creation first
 * asks, by a request message, how many instances of the template already exist. It refuses the new
 * item once a positive instance limit is reached, and can open a flyout listing where those
 * instances sit. Templates with image data become image macro items, all others plain macro items.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using TorleLor.Client.Library.Interfaces.Services;
using SiMon_Classes;
using SiMon_Common.Messages.Async;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Services;

public class EditorItemCreationService : IEditorItemCreationService
{
    private readonly clsCacheBase                  _Cache;
    private readonly IMacroEditorDialogService            _MacroEditorDialogService;
    private readonly ISimulationResourceCacheService      _ResourceCacheService;
    private readonly IEditorItemPropertiesService   _ItemPropertiesService;
    private readonly IEditorItemServiceManager   _EditorItemServiceManager;
    private readonly IEditorMacroSNameGenerator           _SNameGenerator;
    private readonly IMessenger                     _Messenger;
    private readonly ILogger                        _Logger;
    private readonly IConfiguration                 _Configuration;
    private readonly IImageHandlerService           _ImageHandlerService;


    public EditorItemCreationService(clsCacheBase cache, IMacroEditorDialogService macroEditorDialogService, ISimulationResourceCacheService resourceCacheService, IEditorItemPropertiesService itemPropertiesService, IEditorItemServiceManager editorItemServiceManager, IEditorMacroSNameGenerator sNameGenerator, IMessenger messenger, ILogger logger, IConfiguration configuration, IImageHandlerService imageHandlerService)
    {
        _Cache                    = cache;
        _MacroEditorDialogService = macroEditorDialogService;
        _ResourceCacheService     = resourceCacheService;
        _ItemPropertiesService    = itemPropertiesService;
        _EditorItemServiceManager = editorItemServiceManager;
        _SNameGenerator           = sNameGenerator;
        _Messenger                = messenger;
        _Logger                   = logger;
        _Configuration            = configuration;
        _ImageHandlerService      = imageHandlerService;
    }

    /// <summary>
    /// Wraps the data configuration in a new item with a fixed identifier; isReadOnly only sets the
    /// item's IsReadOnly flag after construction.
    /// </summary>
    public async Task<IEditorWorkspaceItem?> CreateDatakonfigItem(clsDataKonfig dk, bool isReadOnly = false)
    {
        var item = new DataKonfigItem(Guid.Parse("9e514751-aa63-4911-89f3-9fedea8a56e6"), dk, _Messenger, true, false) { IsReadOnly = isReadOnly };
        await Task.CompletedTask;
        return item;
    }

    /// <summary>
    /// Returns null when the instance limit blocks the new macro, so callers must handle a null
    /// item.
    /// </summary>
    public async Task<IEditorWorkspaceItem?> CreateMacroItem(clsMacroVorlage macroTemplate)
    {
        // The same parser instance serves both the limit check and the item that is built.
        var templateParser = new clsMacroTemplateMetaDataParser(macroTemplate, true);

        // Check if the macro can be added based on its max instance limit:
        var canContinue = await CanCreateMacroBasedOnMaxLimit(macroTemplate, templateParser);

        if (!canContinue) return null;

        // The template's image data decides the item type; both types get the same services and
        // the shared messenger.
        if (_ItemPropertiesService.HasImageData(macroTemplate))
        {
            return new ImageMacroItem(macroTemplate, templateParser, _EditorItemServiceManager, _SNameGenerator, null, null, null, false) { ControlMessenger = _Messenger};
        } else
            return new MacroItem(macroTemplate, templateParser, _EditorItemServiceManager, _SNameGenerator, null, null, null, false) { ControlMessenger = _Messenger};

    }

    /// <summary>
    /// Builds a text annotation bound to the shared messenger.
    /// </summary>
    public async Task<IEditorWorkspaceItem?> CreateTextAnnotationItem()
    {
        await Task.CompletedTask;
        var textAnno = new TextAnnotationItem(false) { ControlMessenger = _Messenger};
        return textAnno;
    }

    /// <summary>
    /// The file name, configuration and image handler all go to the annotation, which is bound to
    /// the shared messenger.
    /// </summary>
    public async Task<IEditorWorkspaceItem?> CreateImageAnnotationItem(string fileName)
    {
        await Task.CompletedTask;
        var item = new ImageAnnotationItem(_Configuration, _ImageHandlerService, fileName, false) { ControlMessenger = _Messenger };
        return item;
    }

    /// <summary>
    /// Returns true when the template has no readable metadata or a limit of zero or less, so
    /// unrestricted macros send no request. With a positive limit, the count comes from whichever
    /// recipient answers the request message. Example: limit 3 with 3 existing instances gives
    /// false and shows the limit dialog; 2 instances gives true.
    /// </summary>
    private async Task<bool> CanCreateMacroBasedOnMaxLimit(clsMacroVorlage template, clsMacroTemplateMetaDataParser templateParser)
    {
        clsMacroTemplateMetaData? tempData = null;
        // By default, assume the macro can be created
        bool canAdd = true;

        // TryGetFullMetaData fills tempData through ref, so both its result and the null check
        // must pass before the limit is read.
        if (templateParser.TryGetFullMetaData(ref tempData) && tempData is not null)
        {
            var maxInCache = tempData.MaxMacroInstances;
            if (maxInCache > 0)
            {
                var requestOccurence = new RequestMacroInstanceOccurencesMessage(template);
                // The response is read right after Send returns, so a recipient must reply during
                // the send for the count to be seen.
                _Messenger.Send(requestOccurence);

                // If total occurences are less than max, set canAdd = true;
                // Else, inform the user and cancel
                RequestMacroInstanceOccurencesResult? occurences;

                if (requestOccurence.HasReceivedResponse && (occurences = requestOccurence.Response) is not null)
                {
                    // The comparison is >=, so reaching the limit exactly already blocks: with
                    // limit 2 and 2 instances no third is added.
                    if (occurences.TotalCount >= maxInCache)
                    {
                        // Send a message to display a modal informing the user that a new macro cannot be added due to limit being reached
                        var result = await _MacroEditorDialogService.SendMacroInstanceLimitReachedMessage(maxInCache);
                        // If okay, then display the occurence locations, and do not add a new item:
                        if (result == YesNoCancelDialogResult.Yes)
                            ShowOccurenceDetails(template, occurences.PageCounts, maxInCache);
                        // Creation is refused whatever button the user picks; Yes only adds the
                        // occurrence details.
                        canAdd = false;
                    }
                    else
                    {
                        canAdd = true;
                    }
                }
                else
                {
                    // With no response or a null result the count is unknown, and creation is
                    // refused.
                    canAdd = false;
                }
            }
        }
        return canAdd;
    }

    /// <summary>
    /// Hands the template, the per-page instance counts and the limit to the flyout through the
    /// messenger.
    /// </summary>
    private void ShowOccurenceDetails(clsMacroVorlage template, Dictionary<EditorPageWrapper, int> pagesAndCounts, int limit)
    {
        _Messenger.OpenItemLimitFlyout(new MacroLimitData(template, pagesAndCounts, limit));
    }

}
