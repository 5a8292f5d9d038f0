/*
 * Shows one macro function block on the editor canvas and keeps its input and output connectors in
 * step with the macro template and with cached connector settings. The constructor reads the
 * template metadata, builds connector elements, merges any cached settings into them, and lays
 * them out in three grids: inputs on the left, outputs on the right, and their names in the
 * middle. Connector mouse events are re-raised as this item's own events, and CleanUp must be
 * called to detach them and the template subscription. Highlighting arrives through the control
 * messenger while the item is loaded, and the active state comes from a linked macro instance or
 * from a toggle request answered over the same messenger.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Client.Library.Utility;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Events;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Utility;
using TorleLor.Shared.Constants;
using SiMon_Classes;

namespace TorleLor.Editor.Controls.Workspace
{
    /// <summary>
    ///     Interaction logic for MacroItem.xaml
    /// </summary>
    [DebuggerDisplay("Macro Item {GeneratedSName} (UsedMacroTemplate.sName)")]
    public partial class MacroItem : EditorWorkspaceItem, IIOElementContainer, IMacroEditorItem
    {
        /// <summary>
        /// Input connectors in display order; the same list is handed out by GetInputs, so callers
        /// see and change the live list.
        /// </summary>
        private readonly List<IIOElement> _CurrentInputs = new();
        /// <summary>
        /// Output connectors in display order; also the live list returned by GetOutputs.
        /// </summary>
        private readonly List<IIOElement> _CurrentOutputs = new();
        private readonly ILogger _Logger;
        /// <summary>
        /// When true, the right-click context menu is never opened.
        /// </summary>
        private readonly bool _IsReadOnly;
        /// <summary>
        /// Starts true so the first read of MacroToolTip fills the cached tooltip; set again
        /// whenever the template's MacroXAML changes.
        /// </summary>
        private bool _MacroXamlHasChanged = true;
        [ObservableProperty]
        private Guid _ModelId = Guid.Empty;
        [ObservableProperty]
        private MacroItemData? _Data;
        [ObservableProperty]
        private Grid? _InputControl;
        [ObservableProperty]
        private Grid? _OutputControl;
        [ObservableProperty]
        private int _ExecutionPriority = DefaultConstants.Simulation.ExecutionPriority;
        [ObservableProperty]
        private bool _HasIssues;
        [ObservableProperty]
        private string _IssueText = "";
        [ObservableProperty]
        private bool _HasNoIO;
        [ObservableProperty]
        private bool _IsActive = true;
        /// <summary>
        /// Only true while a macro instance is linked, which enables the footer toggle button.
        /// </summary>
        [ObservableProperty]
        private bool _CanToggleActive = false;
        private object? _MacroToolTip;
        private string _DisplayName = "";
        private clsMacro? _MacroInstance;

        /// <summary>
        /// Order matters: InitializeComponent must run before the context menu is touched, and the
        /// logger must be set before UpdateVisuals, because CreateIOContainer logs into it when a
        /// connector cannot be added. Throws ArgumentException when the parser yields no metadata.
        /// When macroSName is null a new name is generated from the template; cached connector
        /// lists, when given, override the parsed connector settings.
        /// </summary>
        public MacroItem(clsMacroVorlage template, clsMacroTemplateMetaDataParser parser, IEditorItemServiceManager serviceManager, IEditorMacroSNameGenerator sNameGenerator, string? macroSName = null, List<IOItemData>? cachedInputs = null, List<IOItemData>? cachedOutputs = null, bool isReadOnly = false)
        {
            InitializeComponent();
            _IsReadOnly = isReadOnly;
            MacroItemContextMenu.DataContext = this;
            UsedMacroTemplate = template;
            Parser = parser;
            ServiceManager = serviceManager;
            ModelId = SimulationModelDataService.GetModelId(template);

            _MacroToolTip = template.sName;
            var meta = parser.GetFullMetaData() ??
                       throw new ArgumentException("Could not create macro item, because template has no valid meta data");
            ListName = template.DisplayName;
            DisplayName = meta.Header;
            SNameGenerator = sNameGenerator ?? serviceManager.SNameGenerator;
            _Logger = serviceManager.Logger;
            GeneratedSName = macroSName ?? SNameGenerator.GenerateEditorMacroSName(template);

            // Builds the connector lists first; SetHasNoIOsForDefaultVisual reads them right
            // after.
            UpdateVisuals(meta, cachedInputs, cachedOutputs);
            SetHasNoIOsForDefaultVisual();

            // Keeps the tooltip cache in step with template edits; CleanUp removes this handler
            // again.
            template.PropertyChanged += Template_PropertyChanged;
            Loaded += MacroItem_Loaded;
            Unloaded += MacroItem_Unloaded;
        }

        /// <summary>
        /// A new command object is built on every read; it always can execute.
        /// </summary>
        public override ICommand ReorderIOsCommand => new RelayCommand(ReorderIOs, () => true);
        /// <summary>
        /// Raised with this item as sender when a connector is pressed.
        /// </summary>
        public event IOElementSelectedEventHandler? IOElementSelected;
        public event IOElementMouseEnterEventHandler? IOElementMouseEnter;
        public event IOElementMouseLeaveEventHandler? IOElementMouseLeave;



        /// <summary>
        /// Highlight messages are received only while the item is in the visual tree; if no
        /// messenger is set when it loads, it never registers.
        /// </summary>
        private void MacroItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (ControlMessenger is null) return;
            ControlMessenger.Register<HighlightPageItemsMessage>(this, HighlightPageItemsMessageHandler);
        }

        private void MacroItem_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ControlMessenger is null) return;
            ControlMessenger.Unregister<HighlightPageItemsMessage>(this);
        }

        /// <summary>
        /// Each broadcast sets the highlight both ways: items not listed in the message are
        /// switched off. Data is cast to DataItemBase for the lookup, and nothing happens while
        /// Data is null.
        /// </summary>
        protected void HighlightPageItemsMessageHandler(object recipient, HighlightPageItemsMessage message)
        {
            if (Data is null) return;
            var shouldBeHighlighted = message.ItemsToHighlight.Contains((DataItemBase)Data);
            SetHighlight(shouldBeHighlighted);
            if (shouldBeHighlighted) Trace.TraceInformation($"Macro {DisplayName}/{GeneratedSName} should be highlighted"); ;
        }

        /// <summary>
        /// Only a change to MacroXAML marks the tooltip for a refresh; other template properties
        /// and blank property names are ignored.
        /// </summary>
        private void Template_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            if (string.IsNullOrWhiteSpace(propertyName)) return;
            if (!propertyName.Equals(nameof(UsedMacroTemplate.MacroXAML))) return;
            _MacroXamlHasChanged = true;
        }



        /// <summary>
        /// Falls back to "&lt;no name&gt;" when Data is missing or its macro name is blank.
        /// </summary>
        public string ItemDescription => $"Function {UsedMacroTemplate.sName} ({(string.IsNullOrWhiteSpace(Data?.MacroSName) ? "<no name>" : Data.MacroSName)})";

        public clsMacroTemplateMetaDataParser Parser { get; }
        public clsMacroVorlage UsedMacroTemplate { get; }
        public IEditorItemServiceManager ServiceManager { get; }
        public IEditorMacroSNameGenerator SNameGenerator { get; }
        public string GeneratedSName { get; }

        /// <summary>
        /// DisplayName starts as the metadata header and can be overwritten by CopySettings.
        /// </summary>
        public string DisplayName
        {
            get => _DisplayName;
            set => SetProperty(ref _DisplayName, value);
        }

        /// <summary>
        /// Returns the cached tooltip until the template's MacroXAML has changed, then reloads it
        /// from the template name once and clears the flag.
        /// </summary>
        public object? MacroToolTip
        {
            get
            {
                if (!_MacroXamlHasChanged) return _MacroToolTip;
                _MacroToolTip = UsedMacroTemplate.sName;
                _MacroXamlHasChanged = false;
                return _MacroToolTip;
            }
        }

        /// <summary>
        /// Replacing the instance first unsubscribes from the old one, so a previous macro can no
        /// longer change this item's active state. A linked instance counts as active when istAktiv
        /// is non-zero, and the toggle is only enabled while one is linked.
        /// </summary>
        public clsMacro? MacroInstance
        {
            get => _MacroInstance;
            set
            {
                if (_MacroInstance is not null)
                {
                    _MacroInstance.PropertyChanged -= MacroInstancePropertyChangedHandler;
                }
                _MacroInstance = value;
                if (_MacroInstance is not null)
                {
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
        /// Builds a fresh item from the same template, parser and services, sharing this item's
        /// messenger; no cached connector settings or name are passed, so the copy gets a newly
        /// generated name. Returns null when no name generator is set.
        /// </summary>
        public override EditorWorkspaceItem CreateNewInstance()
        {
            var nameGenerator = SNameGenerator;
            if (nameGenerator is null) return null!;
            var template = UsedMacroTemplate;
            var parser = Parser;
            var newInstance = new MacroItem(template, parser, ServiceManager, nameGenerator)
            {
                ControlMessenger = ControlMessenger
            };
            return newInstance;
        }

        /// <summary>
        /// Connectors are matched by IOName; a source connector with no match here is logged and
        /// skipped. Inputs take input type, fixed value and position, while outputs take only
        /// position. The lists are not re-sorted or re-laid out here.
        /// </summary>
        public override void CopySettings(EditorWorkspaceItem itemToCopyFrom)
        {
            if (itemToCopyFrom is not MacroItem sourceItem) return;
            DisplayName = sourceItem.DisplayName;
            var newInputs = sourceItem.GetInputs();
            var newOutputs = sourceItem.GetOutputs();
            var existingInputs = this._CurrentInputs;
            var existingOutputs = this._CurrentOutputs;
            if (newInputs?.Count > 0)
            {
                foreach (var input in newInputs)
                {
                    var match = existingInputs.FirstOrDefault(x => x.IOName == input.IOName);
                    if (match is null)
                    {
                        Trace.TraceInformation($"Attempted to copy input settings for input {input.IOName}, but could not find the correct input in the copied item.");
                        continue;
                    }
                    match.MetaValueInputType = input.MetaValueInputType;
                    match.FixedValue = input.FixedValue;
                    match.Position = input.Position;
                }
            }
            if (newOutputs?.Count > 0)
            {
                foreach (var output in newOutputs)
                {
                    var match = existingOutputs.FirstOrDefault(x => x.IOName == output.IOName);
                    if (match is null)
                    {
                        Trace.TraceInformation($"Attempted to copy output settings for output {output.IOName}, but could not find the correct output in the copied item.");
                        continue;
                    }
                    match.Position = output.Position;
                }
            }
        }

        /// <summary>
        /// Sorts both connector lists by Position and rebuilds their grids. The old grids are
        /// cleared first, because a WPF element can sit in only one panel and adding it to the new
        /// grid while still attached would throw.
        /// </summary>
        public override void ReorderIOs()
        {
            OrderCollection(_CurrentInputs);
            OrderCollection(_CurrentOutputs);

            var inputs = _CurrentInputs.OfType<IOElement>().ToList();
            var outputs = _CurrentOutputs.OfType<IOElement>().ToList();
            InputControl?.Children.Clear();
            OutputControl?.Children.Clear();
            InputControl = CreateIOContainer(inputs);
            OutputControl = CreateIOContainer(outputs);
            UpdateIONames();
        }

        /// <summary>
        /// Links each output that has no data object yet to the one in the cache with the same
        /// name. A "$name$" token in the output name is replaced, ignoring case, with this macro's
        /// name, so "$name$_Out" on macro "M1" is looked up as "M1_Out". Blank names and names not
        /// in the cache are skipped.
        /// </summary>
        public void SetDKReferencesForOutputs(clsCacheBase cache)
        {
            var macroname = GeneratedSName;
            var outputs = _CurrentOutputs.OfType<OutputElement>().ToList();
            foreach (var output in outputs)
            {
                if (output.OutputDK is not null) continue;
                var dkSName = output.IOName;
                if (string.IsNullOrWhiteSpace(dkSName)) continue;
                if (dkSName.Contains("$name$", StringComparison.InvariantCultureIgnoreCase))
                {
                    dkSName = dkSName.Replace("$name$", macroname, StringComparison.InvariantCultureIgnoreCase);
                }
                if (!cache.NewDKCacheDictionary.TryGetValue(dkSName, out var dk)) continue;
                output.OutputDK = dk;
            }
        }

        /// <summary>
        /// Looks up the cached macro whose sName equals this item's name with an exact,
        /// case-sensitive match; when none is found the current instance stays as it is.
        /// </summary>
        public void SetMacroItemReference(clsCacheBase cache)
        {
            var macroname = GeneratedSName;
            var item = cache.CachedMacros.FirstOrDefault(x => string.Equals(x.sName, macroname));
            if (item is not null)
            {
                MacroInstance = item;
            }
        }

        /// <summary>
        /// Sorts in place: the items are copied first because the OrderBy query is lazy and would
        /// read an already cleared list if it ran over the original.
        /// </summary>
        private static void OrderCollection(List<IIOElement> collection)
        {
            var temp = collection.ToList();
            var orderedCollection = temp.OrderBy(x => x.Position);
            collection.Clear();
            collection.AddRange(orderedCollection);
        }

        /// <summary>
        /// Builds inputs then outputs the same way: create elements from metadata, merge cached
        /// settings, refresh their colours, replace the list, then build the container grid. The
        /// name column is rebuilt last because it reads both lists.
        /// </summary>
        private void UpdateVisuals(clsMacroTemplateMetaData meta, List<IOItemData>? cachedInputs = null, List<IOItemData>? cachedOutputs = null)
        {
            var inputs = meta.InputDKs;
            var inputsAsElement = CreateIOs(inputs, IOElementType.Input, cachedInputs);
            foreach (var input in inputsAsElement)
            {
                input.UpdateCurrentBackgroundColor();
            }
            _CurrentInputs.Clear();
            _CurrentInputs.AddRange(inputsAsElement);
            InputControl = CreateIOContainer(inputsAsElement);

            var outputs = meta.OutputDKs;
            var outputsAsElement = CreateIOs(outputs, IOElementType.Output, cachedOutputs);
            foreach (var output in outputsAsElement)
            {
                output.UpdateCurrentBackgroundColor();
            }
            _CurrentOutputs.Clear();
            _CurrentOutputs.AddRange(outputsAsElement);
            OutputControl = CreateIOContainer(outputsAsElement);
            UpdateIONames();
        }

        /// <summary>
        /// HasNoIO is true only when there are no inputs and no outputs at all.
        /// </summary>
        private void SetHasNoIOsForDefaultVisual()
        {
            var hasNoInputs = _CurrentInputs is null || !(_CurrentInputs.Count > 0);
            var hasNoOutputs = _CurrentOutputs is null || !(_CurrentOutputs.Count > 0);
            HasNoIO = hasNoInputs && hasNoOutputs;
        }

        /// <summary>
        /// Without cached data the parsed elements are returned as they are, already sorted by
        /// position.
        /// </summary>
        private List<IOElement> CreateIOs(List<clsIODKMetaData> metadata, IOElementType ioType, List<IOItemData>? cachedItems = null)
        {
            var createdItemsFromParse = CreateIOsFromMetaData(metadata, ioType);
            var result = createdItemsFromParse;
            if (cachedItems is not null)
            {
                result = SyncCachedIOCollections(createdItemsFromParse, cachedItems);
            }
            return result;
        }

        /// <summary>
        /// Walks the cached entries in their own order. A cached entry with an empty ID is skipped;
        /// one whose IOName matches a parsed connector copies its ID and settings onto it and takes
        /// back its display text as Header. A cached entry with no parsed match becomes an obsolete
        /// connector. The result holds the matched parsed connectors sorted by position, followed
        /// by the obsolete ones; parsed connectors with no cached entry are not in it.
        /// </summary>
        private List<IOElement> SyncCachedIOCollections(List<IOElement> parsedIOs, List<IOItemData> cachedIOs)
        {
            var parsedInstances = new List<IOElement>();
            var newInstances = new List<IOElement>();
            foreach (var cachedIO in cachedIOs)
            {
                var cachedIOID = cachedIO.ID;
                if (cachedIOID == Guid.Empty)
                {
                    Trace.TraceInformation($"{cachedIOID} was null");
                    continue;
                }
                var matchInParse = parsedIOs.Find(x => string.Equals(x.IOName, cachedIO.IOName));
                if (matchInParse is not null)
                {
                    matchInParse.ID = cachedIOID;
                    matchInParse.MetaValueInputType = cachedIO.MetaValueInputType;
                    matchInParse.FixedValue = cachedIO.FixValue;
                    matchInParse.IsHidden = cachedIO.IsHidden;
                    matchInParse.IsRequired = cachedIO.IsRequired;
                    matchInParse.Position = cachedIO.Position;
                    parsedInstances.Add(matchInParse);
                    cachedIO.Header = matchInParse.GetDisplayName();
                    continue;
                }
                var newInstance = CreateIOFromCachedData(cachedIO);
                if (newInstance is not null)
                {
                    newInstance.IsObsolete = true;
                    newInstances.Add(newInstance);
                }
            }
            if (newInstances.Count > 0)
            {
                // Obsolete connectors are numbered after the highest matched position: with a
                // maximum of 4 and two obsolete entries they get 5 and 6. With no matches they
                // start at 1.
                var maxPositionExistingIOs = parsedInstances.Count > 0 ? parsedInstances.Max(x => x.Position) : 0;
                var startPosition = maxPositionExistingIOs + 1;
                for (var i = 0; i < newInstances.Count; i++)
                {
                    newInstances[i].Position = startPosition + i;
                }
            }
            var orderedParsedInstances = parsedInstances.OrderBy(x => x.Position);
            var aggregate = orderedParsedInstances.Concat(newInstances).ToList();
            return aggregate;
        }

        /// <summary>
        /// Metadata entries for which no element can be created are dropped, and the rest are
        /// sorted by their metadata position.
        /// </summary>
        private List<IOElement> CreateIOsFromMetaData(List<clsIODKMetaData> metadata, IOElementType ioType)
        {
            var result = new List<IOElement>();
            foreach (var item in metadata)
            {
                var created = CreateIOFromMetaData(item, ioType);
                if (created is not null)
                {
                    result.Add(created);
                }
            }
            var orderedResult = result.OrderBy(x => x.Position).ToList();
            return orderedResult;
        }

        /// <summary>
        /// Placeholder inputs are named by PName and other inputs by SName, while outputs always
        /// use SName. Hidden connectors are collapsed, and every element gets the three mouse
        /// handlers that CleanUp later removes.
        /// </summary>
        private IOElement? CreateIOFromMetaData(clsIODKMetaData metadata, IOElementType ioType)
        {
            IOElement? ioItem = null;
            if (ioType == IOElementType.Input)
            {
                ioItem = new InputElement()
                {
                    IOName = metadata.IsPlaceholder ? metadata.PName : metadata.SName
                };
            }
            else if (ioType == IOElementType.Output)
            {
                ioItem = new OutputElement()
                {
                    IOName = metadata.SName
                };
            }
            if (ioItem is not null)
            {
                ioItem.DisplayName = metadata.Header;
                ioItem.IODKType = metadata.DKType;
                ioItem.IOParent = this;
                ioItem.IOElementType = ioType;
                ioItem.IsRequired = metadata.IsRequired;
                ioItem.IsPlaceholder = metadata.IsPlaceholder;
                ioItem.IsHidden = metadata.IsHidden;
                ioItem.IsTrigger = metadata.IsTrigger;
                ioItem.Position = metadata.Position;
                ioItem.Visibility = metadata.IsHidden ? Visibility.Collapsed : Visibility.Visible;
                ioItem.IOElementMouseDown += IOElementMouseDownHandler;
                ioItem.IOElementMouseEnter += IOElementMouseEnterHandler;
                ioItem.IOElementMouseLeave += IOElementMouseLeaveHandler;
                return ioItem;
            }
            return null;
        }

        /// <summary>
        /// Cached data with an unknown connector type gives null; an empty ID throws
        /// ArgumentException. The element is wired to the same mouse handlers as parsed connectors.
        /// </summary>
        private IOElement? CreateIOFromCachedData(IOItemData cachedData)
        {
            IOElement? ioItem = cachedData.IOElementType switch
            {
                IOElementType.Input => new InputElement(),
                IOElementType.Output => new OutputElement(),
                _ => null
            };
            if (ioItem is not null)
            {
                var id = cachedData.ID;
                var ioName = cachedData.IOName;
                if (id == Guid.Empty) throw new ArgumentException("ID was null");
                ioItem.DisplayName = ioItem.GetDisplayName();
                ioItem.ID = id;
                ioItem.IOName = ioName;
                ioItem.IODKType = cachedData.IODKType;
                ioItem.IOParent = this;
                ioItem.IOElementType = cachedData.IOElementType;
                ioItem.IsRequired = cachedData.IsRequired;
                ioItem.IsHidden = cachedData.IsHidden;
                ioItem.IsPlaceholder = cachedData.IsPlaceholder;
                ioItem.Position = cachedData.Position;
                ioItem.Visibility = cachedData.IsHidden ? Visibility.Collapsed : Visibility.Visible;
                ioItem.IOElementMouseDown += IOElementMouseDownHandler;
                ioItem.IOElementMouseEnter += IOElementMouseEnterHandler;
                ioItem.IOElementMouseLeave += IOElementMouseLeaveHandler;
                return ioItem;
            }
            return null;
        }

        /// <summary>
        /// Senders that are not IOElement instances are ignored; the event is re-raised with this
        /// item as sender.
        /// </summary>
        private void IOElementMouseEnterHandler(object sender, EventArgs e)
        {
            var element = sender as IOElement;
            if (element is null) return;
            OnIOElementMouseEnter(this, element);
        }

        private void IOElementMouseLeaveHandler(object sender, EventArgs e)
        {
            var element = sender as IOElement;
            if (element is null) return;
            OnIOElementMouseLeave(this, element);
        }

        /// <summary>
        /// Each connector gets its own Auto-height row in list order. If adding one fails, the
        /// error is reported, logged and shown as issue text, and the loop goes on with the next
        /// connector, leaving that row empty.
        /// </summary>
        private Grid CreateIOContainer(List<IOElement> items)
        {
            var container = new Grid();
            var count = items.Count;
            if (count <= 0) return container;
            for (var i = 0; i < count; i++)
            {
                var item = items[i];
                container.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                Grid.SetRow(item, i);
                try
                {
                    container.Children.Add(item);
                }
                catch (Exception ex)
                {
                    SendActivity(ex.Message);
                    HasIssues = true;
                    IssueText = "Some inputs could not be created. This issue can happen if the template uses the same trigger inputs twice.";
                    _Logger.LogError(ex);
                }
            }
            return container;
        }

        private void IOElementMouseDownHandler(object sender, PointerButtonEventArgs e)
        {
            var element = sender as IOElement;
            if (element is null) return;
            OnIOElementSelected(this, element);
        }

        /// <summary>
        /// Adds the given number of Auto-height rows; zero adds none.
        /// </summary>
        private static void AddGridRows(Grid grid, int rows)
        {
            var newRows = Enumerable.Range(0, rows).Select(_ => new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) }).ToList();
            newRows.ForEach(x => grid.RowDefinitions.Add(x));
        }

        /// <summary>
        /// Rebuilds the middle name column from scratch: two columns, input names top-aligned on
        /// the left and output names bottom-aligned on the right, both grids with the same row
        /// count. Visible input names fill rows from the top in order. Output names are pushed to
        /// the bottom rows: with 5 rows and 2 outputs, missingRows is 3 and the outputs land in
        /// rows 3 and 4.
        /// </summary>
        private void UpdateIONames()
        {
            IONameGrid.Children.Clear();
            IONameGrid.ColumnDefinitions.Clear();
            IONameGrid.RowDefinitions.Clear();
            IONameGrid.ColumnDefinitions.Add(new ColumnDefinition());
            IONameGrid.ColumnDefinitions.Add(new ColumnDefinition());
            var totalRequiredRows = GetRequiredIORows();
            var existingItems = _CurrentOutputs.Count;
            var missingRows = (totalRequiredRows - existingItems);
            var inputGrid = new Grid() { VerticalAlignment = VerticalAlignment.Top };
            Grid.SetColumn(inputGrid, 0);
            AddGridRows(inputGrid, totalRequiredRows);
            var outputGrid = new Grid() { VerticalAlignment = VerticalAlignment.Bottom };
            Grid.SetColumn(outputGrid, 1);
            AddGridRows(outputGrid, totalRequiredRows);
            IONameGrid.Children.Add(inputGrid);
            IONameGrid.Children.Add(outputGrid);
            TextBlock nameBlock = null!;
            var rowIndex = 0;
            // Hidden inputs are skipped here and take no row, which matches the count of visible
            // inputs in GetRequiredIORows.
            foreach (var input in _CurrentInputs)
            {
                if (input.IsHidden) continue;
                nameBlock = new TextBlock
                {
                    Text = input.GetDisplayName(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5, 0, 5, 0),
                    Visibility = input.IsHidden ? Visibility.Collapsed : Visibility.Visible,
                    ClipToBounds = true
                };
                Grid.SetColumn(nameBlock, 0);
                Grid.SetRow(nameBlock, rowIndex);
                inputGrid.Children.Add(nameBlock);
                rowIndex++;
            }
            // Unlike inputs, hidden outputs still take a row but are collapsed.
            for (var i = 0; i < existingItems; i++)
            {
                var output = _CurrentOutputs[i];
                nameBlock = new TextBlock
                {
                    Text = output.GetDisplayName(),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5, 0, 5, 0),
                    Visibility = output.IsHidden ? Visibility.Collapsed : Visibility.Visible,
                    ClipToBounds = true
                };
                Grid.SetColumn(nameBlock, 1);
                Grid.SetRow(nameBlock, missingRows + i);
                outputGrid.Children.Add(nameBlock);
            }
            IONameGrid.UpdateLayout();
        }

        /// <summary>
        /// Row count is the larger of visible inputs and all outputs, but never below 3: one input
        /// and no outputs give 3, and six inputs with two outputs give 6.
        /// </summary>
        private int GetRequiredIORows()
        {
            var numberOfInputs = _CurrentInputs.Count(x => !x.IsHidden);
            var numberOfOutputs = _CurrentOutputs.Count;
            var maxNumber = numberOfInputs > numberOfOutputs ? numberOfInputs : numberOfOutputs;
            if (maxNumber < 3) maxNumber = 3;
            return maxNumber;
        }

        private void OnIOElementSelected(object sender, IOElement draggingSource)
        {
            IOElementSelected?.Invoke(this, new IOElementEventArgs(draggingSource));
        }

        private void OnIOElementMouseEnter(object sender, IOElement element)
        {
            IOElementMouseEnter?.Invoke(this, new IOElementEventArgs(element));
        }

        private void OnIOElementMouseLeave(object sender, IOElement element)
        {
            IOElementMouseLeave?.Invoke(this, new IOElementEventArgs(element));
        }

        public List<IIOElement> GetInputs()
        {
            return _CurrentInputs;
        }

        public List<IIOElement> GetOutputs()
        {
            return _CurrentOutputs;
        }

        /// <summary>
        /// Detaches the connector mouse handlers and the template subscription so the item no
        /// longer reacts to or stays referenced by them; call it when the item is removed.
        /// </summary>
        public void CleanUp()
        {
            var inputs = GetInputs();
            var outputs = GetOutputs();
            if (inputs != null)
            {
                foreach (var input in inputs)
                {
                    input.IOElementMouseDown -= IOElementMouseDownHandler;
                    input.IOElementMouseEnter -= IOElementMouseEnterHandler;
                    input.IOElementMouseLeave -= IOElementMouseLeaveHandler;
                }
            }

            if (outputs != null)
            {
                foreach (var output in outputs)
                {
                    output.IOElementMouseDown -= IOElementMouseDownHandler;
                    output.IOElementMouseEnter -= IOElementMouseEnterHandler;
                    output.IOElementMouseLeave -= IOElementMouseLeaveHandler;
                }
            }

            if (UsedMacroTemplate is not null) UsedMacroTemplate.PropertyChanged -= Template_PropertyChanged;
        }

        /// <summary>
        /// A blank filter or "*" matches everything. Template name and display name are compared
        /// ignoring case, but connector names use the default ordinal Contains, so filter "temp"
        /// does not match a connector named "Temp".
        /// </summary>
        public override bool DoesFilterStringMatch(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter)) return true;
            if (filter.Equals("*")) return true;
            if (UsedMacroTemplate.sName.Contains(filter, StringComparison.InvariantCultureIgnoreCase)) return true;
            if (DisplayName.Contains(filter, StringComparison.InvariantCultureIgnoreCase)) return true;
            foreach (var input in GetInputs())
            {
                if (input.IOName?.Contains(filter) ?? false) return true;
            }
            foreach (var output in GetOutputs())
            {
                if (output.IOName?.Contains(filter) ?? false) return true;
            }
            return false;
        }

        private void ExecuteMacro_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Asks the messenger to run the macro with this item's generated name.
            var message = TriggerMacroMessage.ForMacro(GeneratedSName, true);
            ControlMessenger.Send(message);
        }

        private void ShowProperties_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the double-click path, so the menu entry behaves like double-clicking the
            // item.
            RaiseMouseDoubleClick(sender, e);
        }

        private void MacroItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the right button opens the menu, and never in read-only mode; marking the event
            // handled stops it from reaching other handlers.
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
        /// Sends a toggle request and awaits the reply. A null reply changes nothing; a reply with
        /// issues is reported and leaves IsActive as it was; otherwise IsActive takes the returned
        /// status. Exceptions are caught and reported here, because the async void click handlers
        /// that await this have no caller to pass them to.
        /// </summary>
        private async Task ToggleMacro()
        {
            try
            {
                var macroSname = GeneratedSName;
                var message = new ToggleMacroIsActiveMessage(GeneratedSName);
                var result = await ControlMessenger.Send(message);
                if (result is not null)
                {
                    if (result.HasIssues)
                    {
                        SendMessage($"Could not toggle isActive for macro {macroSname}, because: {result.Message}");
                        return;
                    }
                    IsActive = result.Status;
                    SendMessage($"Macro has been {(IsActive ? "activated" : "deactivated")}. Needs a transfer & reload for changes to take effect.");
                }
            }
            catch (Exception ex)
            {
                SendActivity(ex.Message);
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Follows the linked instance: any property change re-reads istAktiv, with non-zero
        /// meaning active.
        /// </summary>
        private void MacroInstancePropertyChangedHandler(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var instance = sender as clsMacro;
            if (instance is null) return;
            var newValue = instance.istAktiv != 0;
            IsActive = newValue;
        }

        /// <summary>
        /// Good and Changed show header and footer; Plain hides them but keeps their layout space
        /// because Hidden is used rather than Collapsed. Any other status leaves visibility as it
        /// is.
        /// </summary>
        public override void CurrentStatusChanged(EditorItemStatus oldValue, EditorItemStatus newValue)
        {
            switch (newValue)
            {
                case EditorItemStatus.Good:
                case EditorItemStatus.Changed:
                    Footer.Visibility = Visibility.Visible;
                    Header.Visibility = Visibility.Visible;
                    break;
                case EditorItemStatus.Plain:
                    Header.Visibility = Visibility.Hidden;
                    Footer.Visibility = Visibility.Hidden;
                    break;
            }
        }

        partial void OnDataChanging(MacroItemData? value)
        {
            if (Data is not null) Data.PropertyChanged -= Data_PropertyChanged;
        }

        /// <summary>
        /// Called by the generated Data setter after OnDataChanging has detached the previous data; a
        /// null value sets nothing else, otherwise the priority is copied and later changes on the
        /// data keep it in step.
        /// </summary>
        partial void OnDataChanged(MacroItemData? value)
        {
            if (value is null) return;
            ExecutionPriority = value.ExecutionPriority;
            value.PropertyChanged += Data_PropertyChanged;
        }

        private void Data_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is not MacroItemData data) return;
            ExecutionPriority = data.ExecutionPriority;
        }

        /// <summary>
        /// Cancels the context menu in read-only mode.
        /// </summary>
        private void Control_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (_IsReadOnly) e.Handled = true;
        }
    }
}
