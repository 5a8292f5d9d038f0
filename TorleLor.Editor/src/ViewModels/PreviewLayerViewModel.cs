/*
 * Keeps one workspace item floating under the mouse until it is placed. Selection messages for a
 * datakonfig, macro template, text annotation or image annotation are handled only when the
 * editor's active workspace is the one held by the registered workspace manager. For those, the
 * creation service builds an item, and AddItemToPreviewLayer stores it as CurrentPreviewItem and
 * positions it at the mouse. The UpdatePreviewItemPosition command then follows the mouse and
 * draws or removes a snapping preview. AddItemFromPreviewLayerToWorkspace drops the item into the
 * workspace: with Ctrl held it adds a clone and keeps the preview, otherwise it clears the preview
 * and reopens the matching flyout. RegisterWorkspaceManager has to run before messages are handled
 * or items placed, because the workspace match fails while WorkspaceManager is null.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Models;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models.Arguments;

namespace TorleLor.Editor.ViewModels;

public partial class PreviewLayerViewModel : ObservableRecipient, IPreviewLayerViewModel, IRegisterWorkspaceManager, IRecipient<DatakonfigPreviewItemSelectedMessage>,
    IRecipient<MacroTemplatePreviewItemSelectedMessage>,
    IRecipient<TextAnnotationPreviewItemSelectedMessage>,
    IRecipient<ImageAnnotationPreviewItemSelectedMessage>
{
    #region Fields

    private const double _MouseClickOffset = 10.0; // Adaptation that the item is under the mouse when dragging
    
    private readonly IEditorItemCreationService _EditorItemCreationService;
    private readonly IEditorWorkspaceService _EditorWorkspaceService;
    private readonly IKeyboardService _KeyboardService;

    /// <summary>
    /// Set only by UpdatePreviewItemPosition, as the mouse position shifted by _MouseClickOffset on
    /// both axes.
    /// </summary>
    [ObservableProperty] private Point2D _CurrentPreviewItemPosition;
    
    /// <summary>
    /// Null means no preview is active; AddItemToPreviewLayer sets it and ResetPreview clears it.
    /// </summary>
    [ObservableProperty] private IEditorWorkspaceItem _CurrentPreviewItem;
    
    [ObservableProperty] private bool _IsPreviewLayerVisible;

    #endregion

    #region Ctor

    public PreviewLayerViewModel(IEditorItemCreationService editorItemCreationService, IEditorWorkspaceService editorWorkspaceService, IKeyboardService keyboardService, IMessenger messenger) : base(messenger)
    {
        // Activating the ObservableRecipient registers the IRecipient handlers with the messenger;
        // without it none of the Receive methods would be called.
        IsActive = true;

        _EditorItemCreationService = editorItemCreationService;
        _EditorWorkspaceService = editorWorkspaceService;
        _KeyboardService = keyboardService;
    }

    #endregion
    
    #region Methods :: Public - Api

    /// <summary>
    /// Get or sets the workspace manager
    /// </summary>
    public IEditorWorkspaceManager WorkspaceManager { get; private set; }
    
    /// <summary>
    /// Registers the workspace manager
    /// </summary>
    /// <param name="workspaceManager"></param>
    public void RegisterWorkspaceManager(IEditorWorkspaceManager workspaceManager)
    {
        // Nothing is checked here; until a manager is registered,
        // IsActiveWorkspaceOurCurrentWorkspace returns false and every selection message and
        // placement is ignored.
        WorkspaceManager = workspaceManager;
    }
    
    #endregion
    
    #region Methods :: Private - Helper

    /// <summary>
    /// Also called directly by the Add…ToPreviewLayer helpers. It checks only the active workspace,
    /// not the registered one; with no active workspace the item is dropped and the current preview
    /// is left as it was.
    /// </summary>
    [RelayCommand]
    private void AddItemToPreviewLayer(IEditorWorkspaceItem item)
    {
        var workspace = GetActiveWorkspace();
        if (workspace is null)
            return;

        IsPreviewLayerVisible = true;
        CurrentPreviewItem = item;
        
        // Flyouts stay closed while the preview is shown; placing without Ctrl reopens the flyout
        // that matches the item.
        CloseFlyouts();
        
        var mousePosition = workspace.GetMousePosition();
        UpdatePreviewItemPosition(workspace, item, mousePosition);
    }
    
    [RelayCommand] 
    private void UpdatePreviewItemPosition()
    {
        // Re-reads the mouse for the current preview; does nothing when there is no active
        // workspace or no preview item.
        var workspace = GetActiveWorkspace();
        if (workspace is null)
            return;
        
        var item = CurrentPreviewItem;
        if (item is null)
            return;
        
        var mousePosition = workspace.GetMousePosition();
        UpdatePreviewItemPosition(workspace, item, mousePosition);
    }
    
    private void UpdatePreviewItemPosition(IEditorWorkspace workspace, IEditorWorkspaceItem item, (double X, double Y) position)
    {
        if (item is null)
            return;
        
        // Example: a mouse at (100, 50) puts the item at (110, 60).
        CurrentPreviewItemPosition = new Point2D(position.X + _MouseClickOffset, position.Y + _MouseClickOffset);

        var itemHeight = item.ItemHeight;
        var itemWidth = item.ItemWidth;

        // Holding Shift skips snapping for this update and removes any snapping preview already
        // drawn.
        var shiftPressed = _KeyboardService.ShiftPressed();
        if (workspace.EnableSnapping && !shiftPressed)
        {
            // Calculate the potential snapping position
            workspace.DrawSnappingPreview(itemWidth, itemHeight);
        }
        else
        {
            workspace.RemoveSnappingPreview();
        }
    }
    
    [RelayCommand]
    private async Task AddItemFromPreviewLayerToWorkspace()
    {
        // Placement needs the active workspace to be the registered one; the out value is that
        // workspace.
        if (!IsActiveWorkspaceOurCurrentWorkspace(out var workspace))
            return;
        
        var item = CurrentPreviewItem;
        if (item is null)
            return;
        
        // No preset position and no centring, so the workspace decides the drop point itself;
        // content is expanded on add.
        var args = new AddWorkspaceItemArgs
        {
            CenterItemAroundMouse = false,
            ExpandContent = true
        };
        
        // With Ctrl held the original stays in the preview, so each further click adds another
        // copy.
        var ctrlPressed = _KeyboardService.CtrlPressed();
        if (ctrlPressed)
        {
            // Repeat - Create a Clone of the item and add to workspace
            var itemClone = item.CreateClone();
            // A failed clone ends the method without sending the refresh message.
            if (itemClone is null)
                return;

            itemClone.UpdateVisuals();
            workspace.AddWorkspaceItem(itemClone, presetPosition: null, args: args);
        }
        else
        {
            // ResetPreview runs first, clearing CurrentPreviewItem and the snapping preview; the
            // local item still refers to the object being added.
            ResetPreview();
            workspace.AddWorkspaceItem(item, presetPosition: null, args: args);
            ReopenItemFlyout(item);
        }
        
        // Sent after either path once an item has been added.
        SendRefreshDatakonfigInputsMessage();

        // Nothing here is awaited, so the task is already complete when returned.
        await Task.CompletedTask;
    }
    
    private void SendActivity(string text, MessagePriority priority = MessagePriority.Normal)
    {
        var message = new AddMessageToEditorActivityMessage(text, priority);
        Messenger.Send(message);
    }
    
    private void SendRefreshDatakonfigInputsMessage()
    {
        var message = new RefreshDatakonfigInputsMessage(Guid.Empty, false);
        Messenger.Send(message);
    }

    private void ReopenItemFlyout(IEditorWorkspaceItem item)
    {
        OpenItemSelectionFlyout(item);
    }
    
    [RelayCommand]
    public void ResetPreview()
    {
        IsPreviewLayerVisible = false;
        CurrentPreviewItem = null;
        
        var workspace = GetActiveWorkspace();
        if (workspace == null)
            return;
        
        workspace.RemoveSnappingPreview();
    }
    
    #region Receive - Datakonfig Preview
    
    public async void Receive(DatakonfigPreviewItemSelectedMessage message)
    {
        // Each handler ignores messages unless the active workspace matches this view model's
        // registered workspace, so only that view model builds a preview.
        if (!IsActiveWorkspaceOurCurrentWorkspace(out _))
            return;
        
        var dk = message.Datakonfig;
        var isReadOnly = message.IsReadOnly;
        await AddDatakonfigToPreviewLayer(dk, isReadOnly);
    }
    
    public async void Receive(MacroTemplatePreviewItemSelectedMessage message)
    {
        if (!IsActiveWorkspaceOurCurrentWorkspace(out _))
            return;
        
        var template = message.Template;
        await AddMacroTemplateToPreviewLayer(template);
    }
    
    public async void Receive(TextAnnotationPreviewItemSelectedMessage message)
    {
        if (!IsActiveWorkspaceOurCurrentWorkspace(out _))
            return;
        
        await AddTextAnnotationItemToPreviewLayer();
    }

    public async void Receive(ImageAnnotationPreviewItemSelectedMessage message)
    {
        if (!IsActiveWorkspaceOurCurrentWorkspace(out _))
            return;
        
        // Blank or whitespace file names are dropped before the creation service is asked for an
        // item.
        if (string.IsNullOrWhiteSpace(message.FileName))
            return;

        var fileName = message.FileName;
        await AddImageAnnotationItemToPreviewLayer(fileName);
    }
    
    private async Task AddDatakonfigToPreviewLayer(clsDataKonfig dk, bool isReadOnly)
    {
        // A null result is traced with the datakonfig name and leaves any existing preview in
        // place.
        var editorItem = await _EditorItemCreationService.CreateDatakonfigItem(dk, isReadOnly: isReadOnly);
        if (editorItem is null)
        {
            Trace.TraceError("Failed to create dk item for preview layer: " + dk.sName);
            return;
        }
        
        AddItemToPreviewLayer(editorItem);
    }
    
    private async Task AddMacroTemplateToPreviewLayer(clsMacroVorlage template)
    {
        var editorItem = await _EditorItemCreationService.CreateMacroItem(template);
        if (editorItem is null)
        {
            Trace.TraceError("Failed to create template item for preview layer: " + template.sName);
            return;
        }

        AddItemToPreviewLayer(editorItem);
    }

    private async Task AddTextAnnotationItemToPreviewLayer()
    {
        var editorItem = await _EditorItemCreationService.CreateTextAnnotationItem();
        if (editorItem is null)
        {
            Trace.TraceError("Failed to create text annotation item for preview layer");
            return;
        }
        
        AddItemToPreviewLayer(editorItem);
    }
    
    private async Task AddImageAnnotationItemToPreviewLayer(string fileName)
    {
        var editorItem = await _EditorItemCreationService.CreateImageAnnotationItem(fileName);
        if (editorItem is null)
        {
            Trace.TraceError("Failed to create image annotation item for preview layer");
            return;
        }

        AddItemToPreviewLayer(editorItem);
    }
    
    #endregion

    #endregion
    
    #region Methods :: Private - Helpers
    
    /// <summary>
    /// True only when both workspaces exist and are the same reference; on false the out value is
    /// null.
    /// </summary>
    private bool IsActiveWorkspaceOurCurrentWorkspace([NotNullWhen(true)] out IEditorWorkspace? workspace)
    {
        workspace = null;

        var activeWorkspace = GetActiveWorkspace();
        if (activeWorkspace is null)
            return false;

        var ourWorkspace = WorkspaceManager?.CurrentWorkspace;
        if (ourWorkspace is null)
            return false;

        if (activeWorkspace != ourWorkspace)
            return false;
        
        workspace = ourWorkspace;
        return true;
    }
    
    private IEditorWorkspace? GetActiveWorkspace()
    {
        // Null when the service has no active manager or that manager has no current workspace.
        var workspaceManager = _EditorWorkspaceService.ActiveWorkspaceManager;
        return workspaceManager?.CurrentWorkspace;
    }

    #endregion
    
    #region Methods :: Flyout
    
    public void OpenItemSelectionFlyout(IEditorWorkspaceItem item)
    {
        // Both macro interfaces map to SimulationModels, so their order does not change the
        // result; any item implementing none of the listed interfaces maps to Empty and no flyout
        // opens.
        var menuType = item switch
        {
            IDataKonfigEditorItem => EditorItemFlyoutMenuType.Variables,
            ICustomVisuMacroEditorItem => EditorItemFlyoutMenuType.SimulationModels,
            IMacroEditorItem => EditorItemFlyoutMenuType.SimulationModels,
            ITextAnnotationEditorItem => EditorItemFlyoutMenuType.Annotations,
            _ => EditorItemFlyoutMenuType.Empty
        };
        
        OpenItemSelectionFlyout(menuType);
    }

    private void OpenItemSelectionFlyout(EditorItemFlyoutMenuType menuType)
    {
        if (menuType == EditorItemFlyoutMenuType.Empty)
            return;

        // Uses the service's active manager rather than the registered WorkspaceManager; placement
        // has already checked that the two workspaces match.
        var workspaceManager = _EditorWorkspaceService.ActiveWorkspaceManager;
        if (workspaceManager is null)
            return;

        workspaceManager.OpenItemSelectionFlyout(menuType);
    }

    private void CloseFlyouts()
    {
        // Closes flyouts on the active manager; with none active, nothing is closed.
        var workspaceManager = _EditorWorkspaceService.ActiveWorkspaceManager;
        if (workspaceManager is null)
            return;

        workspaceManager.CloseFlyouts();
    }

    #endregion
}
