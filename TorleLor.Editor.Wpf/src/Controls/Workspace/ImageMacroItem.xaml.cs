/*
 * Implements a workspace item that draws one function block from a template as a picture with its
 * input and output connectors placed around it. The constructor reads the template's metadata,
 * builds connector elements, and merges in any saved connector data. It then positions the
 * connectors from display data and loads the image, all before the item is shown. Later, cache
 * lookups attach the live macro and output references. Messenger messages carry highlighting,
 * running and active toggling, while template, macro and data change events keep the tooltip,
 * description, active flag and priority current.
 */
namespace TorleLor.Editor.Controls.Workspace;

using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Client.Library.Utility;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Shared.Constants;

/// <summary>
/// Interaction logic for ImageMacroItem.xaml
/// </summary>
[DebuggerDisplay("Macro Item {GeneratedSName} (UsedMacroTemplate.sName)")]
public partial class ImageMacroItem : EditorWorkspaceItem, IImageMacroEditorItem
{
    /// <summary>
    /// Taken from the service manager in the constructor before UpdateVisuals runs, because the
    /// parse methods log through it.
    /// </summary>
    private readonly ILogger _Logger;
    /// <summary>
    /// Fixed at construction; when true, both the right-click handler and ContextMenuOpening keep
    /// the context menu closed.
    /// </summary>
    private readonly bool _IsReadOnly;
    /// <summary>
    /// Pack URI to an image resource in the editor assembly, used by SetImageSource whenever the
    /// properties service returns no image for the template.
    /// </summary>
    private static readonly Uri _Placeholder =
        new("pack://application:,,,/TorleLor.Editor;component/Resources/placeholder.png", UriKind.Absolute);

    [ObservableProperty]
    private MacroItemData? _Data;

    [ObservableProperty]
    private Guid _ModelId = Guid.Empty;

    [ObservableProperty]
    private Grid? _InputControl;

    [ObservableProperty]
    private Grid? _OutputControl;

    /// <summary>
    /// Starts at the shared default and, once Data is assigned, mirrors Data.ExecutionPriority
    /// through OnDataChanged and Data_PropertyChanged.
    /// </summary>
    [ObservableProperty]
    private int _ExecutionPriority = DefaultConstants.Simulation.ExecutionPriority;
    
    [ObservableProperty]
    private bool _HasIssues;
    
    [ObservableProperty]
    private string _IssueText = "";
    
    /// <summary>
    /// Stays true until a macro instance is attached or a toggle reply arrives; it is true whenever
    /// istAktiv is non-zero.
    /// </summary>
    [ObservableProperty]
    private bool _IsActive = true;
    /// <summary>
    /// Set by the MacroInstance setter: true only while a macro instance is attached.
    /// </summary>
    [ObservableProperty]
    private bool _CanToggleActive = false;

    /// <summary>
    /// Starts as the metadata header and can be overwritten by CopySettings from another item.
    /// </summary>
    [ObservableProperty]
    private string _DisplayName = "";
    
  
    /// <summary>
    /// Backing field for MacroInstance; the setter moves the PropertyChanged subscription whenever
    /// this field is replaced.
    /// </summary>
    private clsMacro? _MacroInstance;

    /// <summary>
    /// Falls back to a fixed placeholder when the data's name is blank, for example "Function X
    /// (&lt;no name&gt;)" for a template named X with no data.
    /// </summary>
    public string ItemDescription => $"Function {UsedMacroTemplate.sName} ({(string.IsNullOrWhiteSpace(Data?.MacroSName) ? "<no name>" : Data.MacroSName)})";
    public event IOElementSelectedEventHandler? IOElementSelected;
    public event IOElementMouseEnterEventHandler? IOElementMouseEnter;
    public event IOElementMouseLeaveEventHandler? IOElementMouseLeave;
    public clsMacroVorlage UsedMacroTemplate { get; }
    public clsMacroTemplateMetaDataParser Parser { get; }
    public IEditorItemServiceManager ServiceManager { get; }
    public IEditorMacroSNameGenerator SNameGenerator { get; }
    public string GeneratedSName { get; }
    /// <summary>
    /// Computed lazily: the cached value is rebuilt only after Template_PropertyChanged sets the
    /// flag, and the flag starts true so the first read fills it.
    /// </summary>
    public object MacroToolTip
    {
        get
        {
            if (!_ToolTipHasChanged)
                return _MacroToolTip;

            _MacroToolTip = UsedMacroTemplate.sName;
            _ToolTipHasChanged = false;
            return _MacroToolTip;
        }
    }
    private readonly List<IIOElement> _CurrentInputs = [];
    private readonly List<IIOElement> _CurrentOutputs = [];
    private bool _ToolTipHasChanged = true;
    private object _MacroToolTip = "";
    
    /// <summary>
    /// Cached the same way as MacroToolTip, using its own flag that DescriptionSchema changes set.
    /// </summary>
    public object MacroDescription 
    {
        get
        {
            if (!_DescriptionHasChanged)
                return _MacroDescription;

            _MacroDescription = UsedMacroTemplate.sName;
            _DescriptionHasChanged = false;
            return _MacroDescription;

        }
    }
    
    private bool _DescriptionHasChanged = true;
    private object _MacroDescription = "";

    /// <summary>
    /// Keeps exactly one macro subscribed: the old instance is detached before the new one is
    /// stored, so a replaced macro can no longer change IsActive.
    /// </summary>
    public clsMacro? MacroInstance
    {
        get => _MacroInstance;
        set
        {
            if (_MacroInstance != null)
            {
                _MacroInstance.PropertyChanged -= MacroInstancePropertyChangedHandler;
            }

            _MacroInstance = value;

            if (_MacroInstance != null)
            {
                // Any non-zero istAktiv counts as active, for example 1 or 2 both give true.
                IsActive = _MacroInstance.istAktiv != 0;
                CanToggleActive = true;
                _MacroInstance.PropertyChanged += MacroInstancePropertyChangedHandler;
            }
            else
            {
                CanToggleActive = false;
            }
        }
    }

    /// <summary>
    /// Steps run in a fixed order: InitializeComponent must come first so the named controls exist,
    /// and services and the logger must be set before UpdateVisuals, which uses them. Connectors
    /// must exist before PresetDataSourceNameInput edits the first input. A template without
    /// metadata throws ArgumentException, so no item is built from it. When no sName is passed, a
    /// new one is generated, and it never changes afterwards.
    /// </summary>
    public ImageMacroItem(
        clsMacroVorlage template,
        clsMacroTemplateMetaDataParser parser,
        IEditorItemServiceManager serviceManager,
        IEditorMacroSNameGenerator sNameGenerator,
        string? macroSName = null,
        List<IOItemData>? cachedInputs = null,
        List<IOItemData>? cachedOutputs = null,
        bool isReadOnly = false)
    {
        InitializeComponent();
        _IsReadOnly = isReadOnly;
        // The context menu sits outside the visual tree's data context, so its bindings only reach
        // this item's properties because of this assignment.
        MacroItemContextMenu.DataContext = this;
        UsedMacroTemplate = template;
        Parser = parser;
        ServiceManager = serviceManager;
        ModelId = SimulationModelDataService.GetModelId(template);
        _Logger = serviceManager.Logger; 
        
        var meta = parser.GetFullMetaData();
        
        if (meta == null)
        {
            throw new ArgumentException("Could not create macro item, because template has no valid meta data");
        }
        
        ListName = template.DisplayName;
        DisplayName = meta.Header;
        // An explicitly passed generator wins, and the manager's generator is used only when null
        // is passed.
        SNameGenerator = sNameGenerator ?? serviceManager.SNameGenerator;
        GeneratedSName = macroSName ?? SNameGenerator.GenerateEditorMacroSName(template);

        UpdateVisuals(meta, cachedInputs, cachedOutputs);
        
        PresetDataSourceNameInput(template, _CurrentInputs);
        
        // The template now holds a reference to this item through the event; CleanUp removes it.
        template.PropertyChanged += Template_PropertyChanged;
        Loaded += MacroItem_Loaded;
        Unloaded += MacroItem_Unloaded;
    }

    /// <summary>
    /// Registers for highlight messages only while the item is in the visual tree, and Unloaded
    /// removes the registration again; with no messenger set, both steps do nothing.
    /// </summary>
    private void MacroItem_Loaded(object sender, RoutedEventArgs e)
    {
        ControlMessenger?.Register<HighlightPageItemsMessage>(
            this,
            HighlightPageItemsMessageHandler);
    }

    private void MacroItem_Unloaded(object sender, RoutedEventArgs e)
    {
        ControlMessenger?.Unregister<HighlightPageItemsMessage>(this);
    }

    /// <summary>
    /// Highlights the item when its Data is in the message's collection and clears the highlight
    /// otherwise; items with no Data assigned ignore the message and keep their state.
    /// </summary>
    protected void HighlightPageItemsMessageHandler(object recipient, HighlightPageItemsMessage message)
    {
        if (Data is not null)
        {
            var result = message.ItemsToHighlight.Contains(Data);
            SetHighlight(result);
            if (result) Trace.TraceInformation($"Macro {DisplayName}/{GeneratedSName} should be highlighted");
        }
    }
    
    /// <summary>
    /// Only marks the cached tooltip or description as stale, and the next property read rebuilds
    /// it; other property names are ignored.
    /// </summary>
    private void Template_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        var name = e.PropertyName;
        if (string.IsNullOrWhiteSpace(name))
            return;
        
        if (name.Equals(nameof(clsMacroTemplateMetaData.ToolTipSchema)))
            _ToolTipHasChanged = true;

        if (name.Equals(nameof(clsMacroTemplateMetaData.DescriptionSchema)))
            _DescriptionHasChanged = true;
    }


    
    /// <summary>
    /// The copy shares this item's template, parser, services and messenger but passes no sName or
    /// saved connectors, so it gets a freshly generated sName. It is always editable, even when
    /// this item is read-only.
    /// </summary>
    public override EditorWorkspaceItem CreateNewInstance()
    {
        var clone = new ImageMacroItem(UsedMacroTemplate, Parser, ServiceManager, SNameGenerator, isReadOnly: false) { ControlMessenger = ControlMessenger };
        return clone;
    }

    /// <summary>
    /// Copies settings onto this item's connectors matched by exact IOName: inputs take input type,
    /// fixed value and position, and outputs take only position. IDs are not copied, unmatched
    /// names are logged and skipped, and sources that are not ImageMacroItem are ignored.
    /// </summary>
    public override void CopySettings(EditorWorkspaceItem itemToCopyFrom)
    {
        if (itemToCopyFrom is not ImageMacroItem to)
            return;

        DisplayName = to.DisplayName;
        
        // GetInputs and GetOutputs return the live lists, so the changes below edit this item's
        // own connectors in place.
        var cachedInputs = to.GetInputs();
        var cachedOutputs = to.GetOutputs();
        var currentInputs = _CurrentInputs;
        var currentOutputs = _CurrentOutputs;

        if (cachedInputs?.Count > 0)
        {
            foreach (var input in cachedInputs)
            {
                var currentInput = currentInputs.FirstOrDefault(x => x.IOName == input.IOName);
                if (currentInput is null)
                {
                    Trace.TraceInformation($"Attempted to copy input settings for input {input.IOName}, but could not find the correct input in the copied item.");
                    continue;                   
                }

                currentInput.MetaValueInputType = input.MetaValueInputType;
                currentInput.FixedValue = input.FixedValue;
                currentInput.Position = input.Position;
            }
        }
        if (cachedOutputs?.Count > 0)
        {
            foreach (var output in cachedOutputs)
            {
                var currentOutput = currentOutputs.FirstOrDefault(x => x.IOName == output.IOName);
                if (currentOutput is null)
                {
                    Trace.TraceInformation($"Attempted to copy output settings for output {output.IOName}, but could not find the correct output in the copied item.");
                    continue;                   
                }

                currentOutput.Position = output.Position;
            }
        }
    }

    /// <summary>
    /// Links each custom output to its DK object from the cache by name. Outputs that already have
    /// one, have a blank name, or have no cache entry keep their current value. A "$name$" token in
    /// any case is replaced by the generated sName first; for example "$NAME$_Out" with sName M1 is
    /// looked up as "M1_Out".
    /// </summary>
    public void SetDKReferencesForOutputs(clsCacheBase cache)
    {
        var outputs = _CurrentOutputs.OfType<CustomOutputElement>().ToList();
        foreach (var output in outputs)
        {
            if (output.OutputDK is not null)
                continue;

            var ioName = output.IOName;
            if (string.IsNullOrWhiteSpace(ioName))
            {
                continue;
            }

            if (ioName.Contains("$name$", StringComparison.InvariantCultureIgnoreCase))
            {
                ioName = ioName.Replace("$name$", GeneratedSName, StringComparison.InvariantCultureIgnoreCase);
            }

            if (!cache.NewDKCacheDictionary.TryGetValue(ioName, out var dk))
            { 
                continue;
            }

            output.OutputDK = dk;
        }
    }

    /// <summary>
    /// Attaches the cached macro whose sName equals the generated sName exactly (ordinal,
    /// case-sensitive). With no match, any attached instance stays as it is.
    /// </summary>
    public void SetMacroItemReference(clsCacheBase cache)
    {
        var macro = cache.CachedMacros.FirstOrDefault(x => string.Equals(x.sName, GeneratedSName));
        if (macro is not null)
        {
            MacroInstance = macro;
        }
    }

    #region setup

    /// <summary>
    /// Replaces both connector lists, then positions them with ParseIOs, which finds connectors by
    /// IOName in those lists and so must run after they are filled; the image is loaded last.
    /// </summary>
    private void UpdateVisuals(
        clsMacroTemplateMetaData meta, 
        List<IOItemData>? cachedInputs = null,
        List<IOItemData>? cachedOutputs = null)
    {
        var inputDKs = meta.InputDKs;

        
        var inputs = CreateIOs(inputDKs, IOElementType.Input, cachedInputs);
        foreach (var i in inputs)
        {
            i!.UpdateCurrentBackgroundColor();
        }
        _CurrentInputs.Clear();
        _CurrentInputs.AddRange(inputs!);

        var outputDKs = meta.OutputDKs;
        var outputs = CreateIOs(outputDKs, IOElementType.Output, cachedOutputs);
        foreach (var io in outputs)
        {
            io!.UpdateCurrentBackgroundColor();
        }
        _CurrentOutputs.Clear();
        _CurrentOutputs.AddRange(outputs!);

        ParseIOs();
        SetImageSource();
    }

    /// <summary>
    /// Changes only templates whose sName contains "valueprovider" in any case, and only when both
    /// parameter values are non-blank; then the first input's fixed value is set from parameter 9.
    /// </summary>
    private static void PresetDataSourceNameInput(clsMacroVorlage item, List<IIOElement> inputData)
    {
        if (item is { sName: not null, sName.Length: > 0 } && inputData is not null)
        {
            var name = item.sName;
            if (name.Contains("valueprovider", StringComparison.InvariantCultureIgnoreCase))
            {
                var value = item.GetParamValue(10);
                var format = item.GetParamValue(9);
                if (string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(format)) return; 

                var valueInput = inputData[0];
                valueInput.FixedValue = format;
            }
        }
    }
    
    /// <summary>
    /// Builds the bitmap from the service's URI for this template, or from the placeholder when the
    /// service has none.
    /// </summary>
    private void SetImageSource()
    {
        var service = ServiceManager.EditorItemProperties;
        if (!service.TryGetImageUri(UsedMacroTemplate, out var uri))
        {
            uri = _Placeholder;
        }

        var image = new System.Windows.Media.Imaging.BitmapImage();
        image.BeginInit();
        image.UriSource = uri;
        image.EndInit();

        ImageControl.Source = image;
    }

    /// <summary>
    /// Errors from either pass are logged and reported as an error activity rather than thrown, so
    /// the constructor still completes.
    /// </summary>
    private void ParseIOs()
    {
        try
        {
            ParseInputs();
            ParseOutputs();
        }
        catch (Exception e)
        {
            _Logger.LogError(e);
            SendActivity(e.Message, MessagePriority.Error);
        }
    }

    /// <summary>
    /// For each input in the display data, finds the connector with the same identifier and applies
    /// its metadata and position; entries with no matching element are skipped. The element is
    /// added to IOGrid here, so only connectors present in the display data appear on the picture.
    /// </summary>
    private void ParseInputs()
    {
        try
        {
            var service = ServiceManager.EditorItemProperties;
            service.TryGetInputDisplayData(UsedMacroTemplate, out var inputs);

            foreach (var input in inputs)
            {
                var io = _CurrentInputs.FirstOrDefault(x => x.IOName == input.Identifier);
                if (io is not IOElement element) continue;

                var meta = input.MetaData;
                element.SetMetaProperties(meta);

                var posData = input.PositionData;
                if (posData == null) continue;

                // Math.Floor rounds toward negative infinity, so an angle of 45.7 becomes 45 and
                // -0.5 becomes -1.
                element.Degree = (int)Math.Floor(posData.PointerAngle);
                element.HorizontalAlignment = HorizontalAlignment.Left;
                element.VerticalAlignment = VerticalAlignment.Top;
                // With top-left alignment, the margin places the element with the stored point
                // moved 32 units left and up, for example X 100 and Y 50 give margins 68 and 18.
                element.Margin = new Thickness(posData.XCoordinate - 32, posData.YCoordinate - 32, 0, 0);

                element.LengthMultiplier = posData.PointerLength;
                IOGrid.Children.Add(element);
            }
        }
        catch (Exception e)
        {
            _Logger.LogError(e);
            SendActivity(e.Message, MessagePriority.Error);
        }
    }

    /// <summary>
    /// Same steps as ParseInputs, applied to outputs and their display data.
    /// </summary>
    private void ParseOutputs()
    {
        try
        {
            var service = ServiceManager.EditorItemProperties;
            service.TryGetOutputDisplayData(UsedMacroTemplate, out var outputs);

            foreach (var output in outputs)
            {
                var io = _CurrentOutputs.FirstOrDefault(x => x.IOName == output.Identifier);
                if (io is not IOElement element) continue;

                var meta = output.MetaData;
                element.SetMetaProperties(meta);

                var posData = output.PositionData;
                if (posData == null) continue;

                element.Degree = (int)Math.Floor(posData.PointerAngle);
                element.HorizontalAlignment = HorizontalAlignment.Left;
                element.VerticalAlignment = VerticalAlignment.Top;
                element.Margin = new Thickness(posData.XCoordinate - 32, posData.YCoordinate - 32, 0, 0);
                element.LengthMultiplier = posData.PointerLength;
                IOGrid.Children.Add(element);
            }
        }
        catch (Exception e)
        {
            _Logger.LogError(e);
            SendActivity(e.Message, MessagePriority.Error);
        }
    }
    #endregion

    #region IOElement creation
    /// <summary>
    /// Without saved data, this returns the metadata connectors sorted by position; with saved
    /// data, the result comes from SyncCachedIOCollections instead.
    /// </summary>
    private List<IOElement>? CreateIOs(List<clsIODKMetaData>? metadata, IOElementType ioType, List<IOItemData>? cachedItems = null)
    {
        var parsedIOs = CreateIOsFromMetaData(metadata, ioType);
        var allIOs = parsedIOs;

        if (cachedItems != null)
        {
            allIOs = SyncCachedIOCollections(parsedIOs, cachedItems);
        }
        
        return allIOs;
    }

    /// <summary>
    /// Matches saved entries to metadata connectors by exact IOName. Saved values override the
    /// metadata ones, and the connector's display name is written back into the saved header. The
    /// result holds only connectors that appear in the saved data. Saved entries with an empty ID
    /// are skipped, and entries with no metadata match become obsolete connectors built from the
    /// saved data.
    /// </summary>
    private List<IOElement> SyncCachedIOCollections(List<IOElement> parsedIOs, List<IOItemData> cachedIOs)
    {
        List<IOElement> metadataIOs = [];
        List<IOElement> cachedOnlyIOs = [];

        foreach (var cachedIO in cachedIOs)
        {
            var id = cachedIO.ID;
            
            if (id == Guid.Empty)
            {
                Trace.TraceInformation($"{id} was null");
                continue;
            }

            var existingIO = parsedIOs.Find(x => string.Equals(x.IOName, cachedIO.IOName));
            
            if (existingIO is not null)
            {
                // Metadata-IO exists
                // copy metadata to metadata-IO
                existingIO.ID = id;
                existingIO.MetaValueInputType = cachedIO.MetaValueInputType;
                existingIO.FixedValue = cachedIO.FixValue;
                existingIO.IsHidden = cachedIO.IsHidden;
                existingIO.IsRequired = cachedIO.IsRequired;
                existingIO.Position = cachedIO.Position;
                
                metadataIOs.Add(existingIO);
                // update models header
                cachedIO.Header = existingIO.GetDisplayName();
            }
            else
            {
                // Metadata-IO does not exist, but is part of cached data
                // create new IO from cached data                
                var cachedOnlyIO = CreateIOFromCachedData(cachedIO);
                if (cachedOnlyIO is not null)
                {
                    cachedOnlyIO.IsObsolete = true;
                    cachedOnlyIOs.Add(cachedOnlyIO);
                }
            }
        }
        
        if (cachedOnlyIOs.Count > 0)
        {
            // determine point at which to add our cached-only ios to render them in correct output orders
            // reference point = Max(metadataPosition) + 1
            // add cachedOnlyIos after metadataIOs
            var maxMetadataPosition = metadataIOs.Count > 0 ? metadataIOs.Max(x => x.Position) : 0;
            var offset = maxMetadataPosition + 1;
            
            for (var i = 0; i < cachedOnlyIOs.Count; i++)
            {
                cachedOnlyIOs[i].Position = offset + i;
            }
        }

        // sort list
        var sortedMetaIos = metadataIOs.OrderBy(x => x.Position);
        var copiedCachedOnlyIos = sortedMetaIos.Concat(cachedOnlyIOs).ToList();
        return copiedCachedOnlyIos;

    }
    /// <summary>
    /// Connectors for which CreateIOFromMetaData returns null are dropped, and the rest are
    /// returned in ascending Position order.
    /// </summary>
    private List<IOElement> CreateIOsFromMetaData(List<clsIODKMetaData>? metadata, IOElementType ioType)
    {
        var allIOs = new List<IOElement>();

        foreach (var meta in metadata)
        {
            var ioObj = CreateIOFromMetaData(meta, ioType);
            if (ioObj != null)
            {
                allIOs.Add(ioObj);
            }
        }

        var sortedIOs = allIOs.OrderBy(x => x.Position).ToList();
        return sortedIOs;
    }

    /// <summary>
    /// Inputs are named by PName when the metadata marks a placeholder and by SName otherwise,
    /// while outputs always use SName. Any other IO type gives null. The pointer events are routed
    /// to this item so it can re-raise them with itself as sender.
    /// </summary>
    private IOElement? CreateIOFromMetaData(clsIODKMetaData metadata, IOElementType ioType)
    {
        IOElement? io = null;
        if (ioType == IOElementType.Input)
        {
            io = new CustomInputElement
            {
                IOName = metadata.IsPlaceholder ? metadata.PName : metadata.SName,
            };
        }
        else if (ioType == IOElementType.Output)
        {
            io = new CustomOutputElement
            {
                IOName = metadata.SName,
            };
        }

        if (io is not null)
        {
            io.DisplayName = metadata.Header; 
            io.IODKType = metadata.DKType;
            io.IOParent = this;
            io.IOElementType = ioType;
            io.IsRequired = metadata.IsRequired;
            io.IsPlaceholder = metadata.IsPlaceholder;
            io.IsHidden = metadata.IsHidden;
            io.IsTrigger = metadata.IsTrigger;
            io.Position = metadata.Position;
            
            // Collapsed takes no layout space, unlike Hidden, so hidden connectors do not reserve
            // room.
            io.Visibility = metadata.IsHidden ? Visibility.Collapsed : Visibility.Visible;

            io.IOElementMouseDown += new PointerButtonEventHandler(IOElementMouseDownHandler);
            io.IOElementMouseEnter += new EventHandler(IOElementMouseEnterHandler);
            io.IOElementMouseLeave += new EventHandler(IOElementMouseLeaveHandler);
            return io;
        }

        return null;
    }

    /// <summary>
    /// Rebuilds a connector that exists only in saved data, copying identity and flags from it.
    /// Unknown IO types give null, and an empty ID throws ArgumentException.
    /// </summary>
    private IOElement? CreateIOFromCachedData(IOItemData cachedData)
    {
        IOElement? io = cachedData.IOElementType switch
        {
            IOElementType.Input => new CustomInputElement(),
            IOElementType.Output => new CustomOutputElement(),
            _ => null,
        };
        
        if (io is not null)
        {
            var id = cachedData.ID;
            var ioName = cachedData.IOName;
            
            if (id == Guid.Empty)
            {
                throw new ArgumentException("ID was null");
            }

            
            io.DisplayName = io.GetDisplayName();
            io.ID = id;
            io.IOName = ioName;
            io.IODKType = cachedData.IODKType;
            io.IOParent = this;
            io.IOElementType = cachedData.IOElementType;
            io.IsRequired = cachedData.IsRequired;
            io.IsHidden = cachedData.IsHidden;
            io.IsPlaceholder = cachedData.IsPlaceholder;
            io.Position = cachedData.Position;

            io.Visibility = cachedData.IsHidden ? Visibility.Collapsed : Visibility.Visible;

            io.IOElementMouseDown += new PointerButtonEventHandler(IOElementMouseDownHandler);
            io.IOElementMouseEnter += new EventHandler(IOElementMouseEnterHandler);
            io.IOElementMouseLeave += new EventHandler(IOElementMouseLeaveHandler);
            return io;
        }

        return null;
    }
    #endregion

    #region IOElementEvents
    /// <summary>
    /// Re-raises a connector click as this item's IOElementSelected event; senders that are not
    /// IOElement are ignored. The two handlers below do the same for mouse enter and leave.
    /// </summary>
    private void IOElementMouseDownHandler(Object sender, PointerButtonEventArgs e)
    {
        if (sender is not IOElement io)
            return;

        IOElementSelected?.Invoke(this, new IOElementEventArgs(io));
    }

    private void IOElementMouseEnterHandler(object? sender, EventArgs e)
    {
        if (sender is not IOElement io)
            return;

        IOElementMouseEnter?.Invoke(this, new IOElementEventArgs(io));
    }

    private void IOElementMouseLeaveHandler(object? sender, EventArgs e)
    {
        if (sender is not IOElement io)
            return;

        IOElementMouseLeave?.Invoke(this, new IOElementEventArgs(io));

    }
    #endregion

    /// <summary>
    /// Returns the internal list itself, not a copy, so callers' changes affect this item.
    /// </summary>
    public List<IIOElement> GetInputs()
    {
        return _CurrentInputs;
    }

    public List<IIOElement> GetOutputs()
    {
        return _CurrentOutputs;
    }

    /// <summary>
    /// Detaches the handlers added to each connector and the template subscription added in the
    /// constructor; delegates to the same method compare equal, so the newly created delegates
    /// remove the original ones. Until this runs, the template keeps a reference to this item.
    /// </summary>
    public void CleanUp()
    {
        var inputs = GetInputs();
        var outputs = GetOutputs();

        if (inputs != null)
            foreach (var input in inputs)
            {
                input.IOElementMouseDown -= new PointerButtonEventHandler(IOElementMouseDownHandler);
                input.IOElementMouseEnter -= new EventHandler(IOElementMouseEnterHandler);
                input.IOElementMouseLeave -= new EventHandler(IOElementMouseLeaveHandler);
            }

        if (outputs != null)
            foreach (var output in outputs)
            {
                output.IOElementMouseDown -= new PointerButtonEventHandler(IOElementMouseDownHandler);
                output.IOElementMouseEnter -= new EventHandler(IOElementMouseEnterHandler);
                output.IOElementMouseLeave -= new EventHandler(IOElementMouseLeaveHandler);
            }

        if (UsedMacroTemplate is not null)
            UsedMacroTemplate.PropertyChanged -= Template_PropertyChanged;

        if (_MacroInstance is not null)
            _MacroInstance.PropertyChanged -= MacroInstancePropertyChangedHandler;

        if (Data is not null)
            Data.PropertyChanged -= Data_PropertyChanged;
    }

    /// <summary>
    /// An empty filter or "*" matches everything. Template sName and display name are compared
    /// ignoring case, but connector names are compared case-sensitively, so filter "out" does not
    /// match a connector named "Out1".
    /// </summary>
    public override bool DoesFilterStringMatch(string filter)
    {
        if (string.IsNullOrWhiteSpace(filter)) return true;
        if (filter.Equals("*")) return true;
        if (UsedMacroTemplate.sName.Contains(filter, StringComparison.InvariantCultureIgnoreCase)) return true;
        if (DisplayName.Contains(filter, StringComparison.InvariantCultureIgnoreCase)) return true;

        foreach (var input in GetInputs())
        {
            if (input.IOName?.Contains(filter) == true) 
                return true;
        }

        foreach (var output in GetOutputs())
        {
            if (output.IOName?.Contains(filter) == true) 
                return true;
        }
        
        return false;
    }

    /// <summary>
    /// Asks whichever recipient handles TriggerMacroMessage to run the macro identified by the
    /// generated sName.
    /// </summary>
    private void ExecuteMacro_MenuItem_Click(object sender, RoutedEventArgs e)
    {
        var message = TriggerMacroMessage.ForMacro(GeneratedSName, true);
        ControlMessenger.Send(message);
    }

    /// <summary>
    /// Reuses the double-click path, so the menu entry opens the same properties view as a
    /// double-click.
    /// </summary>
    private void ShowProperties_MenuItem_Click(object sender, RoutedEventArgs e)
    {
        RaiseMouseDoubleClick(sender, e);
    }

    /// <summary>
    /// Opens the context menu only for the right button on an editable item, and marks the event
    /// handled so it does not travel further.
    /// </summary>
    private void CustomVisuMacroItem_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton != MouseButton.Right || _IsReadOnly) return;
        
        e.Handled = true;
        MacroItemContextMenu.IsOpen = true;
    }

    private async void ToggleActive_MenuItem_Click(object sender, RoutedEventArgs e)
    {
        await ToggleMacro();
    }

    private async void ToggleActive_Button_Click(object sender, RoutedEventArgs e)
    {
        await ToggleMacro();
    }
    
    /// <summary>
    /// Sends a toggle request and awaits the reply. With no reply nothing changes; a reply with
    /// issues only reports its message; otherwise IsActive takes the returned status. Exceptions
    /// are traced and reported as an error activity, because the async void callers could not catch
    /// them.
    /// </summary>
    private async Task ToggleMacro()
    {
        try
        {
            var macroSname = GeneratedSName;
            var message = new ToggleMacroIsActiveMessage(GeneratedSName);
            var result = await ControlMessenger.Send(message);
            if (result is null)
            {
                return;
            }

            if (result.HasIssues)
            {
                SendMessage($"Could not toggle isActive for macro {macroSname}, because: {result.Message}");
                return;
            }

            IsActive = result.Status;
            SendMessage($"Macro has been {(IsActive ? "activated" : "deactivated")}. Needs a transfer & reload for changes to take effect.");
        }
        catch (Exception exception)
        {
            Trace.TraceError(exception.ToString());
            SendActivity(exception.Message, MessagePriority.Error);
        }
    }

    /// <summary>
    /// Reacts to any property change of the macro by re-reading istAktiv, so IsActive follows the
    /// attached macro.
    /// </summary>
    private void MacroInstancePropertyChangedHandler(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not clsMacro macro)
            return;

        var value = macro.istAktiv != 0;
        IsActive = value;
    }

    /// <summary>
    /// NextPlacement hides header and footer while still reserving their space, Origin and
    /// Workspace show them, and any other status leaves them unchanged.
    /// </summary>
    public override void CurrentStatusChanged(EditorItemStatus oldValue, EditorItemStatus newValue)
    {
        switch (newValue)
        {
            case EditorItemStatus.NextPlacement:
                Header.Visibility = Visibility.Hidden;
                Footer.Visibility = Visibility.Hidden;
                break;

            case EditorItemStatus.Origin:
            case EditorItemStatus.Workspace:
                Footer.Visibility = Visibility.Visible;
                Header.Visibility = Visibility.Visible;
                break;

        }
    }

    partial void OnDataChanging(MacroItemData? value)
    {
        if (Data is not null)
            Data.PropertyChanged -= Data_PropertyChanged;
    }

    /// <summary>
    /// Copies the priority at once and then follows later changes through Data_PropertyChanged;
    /// setting null leaves the priority unchanged.
    /// </summary>
    partial void OnDataChanged(MacroItemData? value)
    {
        if (value is null) return;
        
        ExecutionPriority = value.ExecutionPriority;
        value.PropertyChanged += Data_PropertyChanged;
    }

    private void Data_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not MacroItemData data)
            return;

        ExecutionPriority = data.ExecutionPriority;
    }

    /// <summary>
    /// Marking the event handled stops the default menu from opening on read-only items.
    /// </summary>
    private void Control_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        if (_IsReadOnly) e.Handled = true;
    }
}
