/*
 * Declares the editor workspace's bindable state, private bookkeeping, size and eraser constants,
 * and its startup sequence. The constructor builds the fixed overlay pieces: the selection border,
 * the placement preview and the eraser ellipse, each hosted in its own grid. It then applies
 * default settings and the starting mode, and subscribes to the workspace's own KeyDown,
 * PropertyChanged and Loaded events. Because the mode is set before PropertyChanged is subscribed,
 * the first EditorModeChanged is raised from the one-time Loaded handler. That handler also
 * positions the view, sets up layers and finally signals LoadingFinished. Later CurrentMode
 * changes are re-raised as EditorModeChanged through the PropertyChanged handler.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using SiMon_Classes;

using SiMon_Common.DataStructures;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages;

using SiMon_CommonControls.WPF.Controls;
using SiMon_CommonControls.WPF.Services;

using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Information;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.History;
using TorleLor.Editor.Pathfinding;
using TorleLor.Editor.Services;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorleLor.Editor.Controls;

public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
  /// <summary>
  /// Registered with empty metadata, so the dialog service is null until a binding or caller
  /// supplies one.
  /// </summary>
  public static readonly DependencyProperty DialogServiceProperty = DependencyProperty.Register(nameof(DialogService), typeof(IBasicDialogService), typeof(EditorWorkspace), new PropertyMetadata());

  public static readonly DependencyProperty PageServiceProperty = DependencyProperty.Register(nameof(PageService), typeof(IPageService), typeof(EditorWorkspace), new PropertyMetadata());

  /// <summary>
  /// Defaults to false; every change of the value runs ShowDebugMenusPropertyChanged.
  /// </summary>
  public static readonly DependencyProperty ShowDebugMenusProperty = DependencyProperty.Register(nameof(ShowDebugMenus), typeof(bool), typeof(EditorWorkspace), new PropertyMetadata(false, ShowDebugMenusPropertyChanged));

  /// <summary>
  /// Starts as the Empty instance rather than null, and only this class can replace it.
  /// </summary>
  public EditorItemCacheManagerWpf EditorItemCacheManager { get; private set; } = EditorItemCacheManagerWpf.Empty;

  [ObservableProperty]
  private IEditorWorkspaceHistory _History;

  [ObservableProperty]
  private Grid _ContentGrid = new();

  [ObservableProperty]
  private Grid _AnnotationGrid = new();

  [ObservableProperty]
  private Grid _LineContainer = new();

  [ObservableProperty]
  private Grid _PreviewContainer = new();

  [ObservableProperty]
  private Grid _SelectionGrid = new();

  [ObservableProperty]
  private Grid _EraserContainerGrid = new();

  [ObservableProperty]
  private Grid _SelectionBorderContainer = new();

  [ObservableProperty]
  private EditorItemCacheControl _CacheControl = new();

  [ObservableProperty]
  private EditorItemSettingsBase _FlyoutControl = new();

  [ObservableProperty]
  private EditorItemBase _WorkspaceSettingsFlyoutControl = new();

  [ObservableProperty]
  private bool _ShowLayerFlyout = false;

  [ObservableProperty]
  private bool _ShowRasterGridLines = true;

  [ObservableProperty]
  private bool _ShowCacheControl;

  /// <summary>
  /// Paired with the attribute on ShowWorkspaceSettingsFlyout: a change to either flag raises
  /// PropertyChanged for both, so bindings re-read the pair together. This cannot loop, because the
  /// attribute only raises the notification and never assigns the other field.
  /// </summary>
  [ObservableProperty]
  [NotifyPropertyChangedFor(nameof(ShowWorkspaceSettingsFlyout))]
  private bool _ShowItemFlyout;

  [ObservableProperty]
  private bool _ShowSearchFlyout;

  [ObservableProperty]
  [NotifyPropertyChangedFor(nameof(ShowItemFlyout))]
  private bool _ShowWorkspaceSettingsFlyout;

  [ObservableProperty]
  private bool _ShowSelectionBorder;

  [ObservableProperty]
  private bool _ShowSnappingPreview;

  [ObservableProperty]
  private bool _ShowModeAndSettingsBar = true;

  [ObservableProperty]
  private bool _IsSearchActive;

  [ObservableProperty]
  private bool _SearchAllPages;

  [ObservableProperty]
  private string _SearchString = "";

  [ObservableProperty]
  private SearchType _SearchType = SearchType.DKs;

  [ObservableProperty]
  private ObservableCollection<EditorPageLayer> _Layers = [];

  private EditorPageLayer _CurrentlyHighlightedLayer = null;

  /// <summary>
  /// Changing the selected layer re-queries CanExecute on six layer commands and refreshes the two
  /// derived flags below. For example, selecting a built-in layer makes IsLayerOverviewEnabled true
  /// but leaves IsLayerEditingEnabled false.
  /// </summary>
  [ObservableProperty]
  [NotifyCanExecuteChangedFor(nameof(RemoveExistingLayerCommand))]
  [NotifyCanExecuteChangedFor(nameof(AddNewLayerCommand))]
  [NotifyCanExecuteChangedFor(nameof(MoveItemToDifferentLayerCommand))]
  [NotifyCanExecuteChangedFor(nameof(RemoveItemFromLayerCommand))]
  [NotifyCanExecuteChangedFor(nameof(HighlightElementsOnLayerCommand))]
  [NotifyCanExecuteChangedFor(nameof(HighlightSingleElementOnLayerCommand))]
  [NotifyPropertyChangedFor(nameof(IsLayerOverviewEnabled))]
  [NotifyPropertyChangedFor(nameof(IsLayerEditingEnabled))]
  private EditorPageLayer _SelectedPageLayer;

  /// <summary>
  /// True whenever any layer is selected, whether built-in or user-created.
  /// </summary>
  public bool IsLayerOverviewEnabled => SelectedPageLayer is not null;

  /// <summary>
  /// Only layers the user created can be edited; the built-in layers are fixed.
  /// </summary>
  public bool IsLayerEditingEnabled => SelectedPageLayer?.IsUserCreatedLayer == true;

  /// <summary>
  /// Pairs each IOConnection with the EditorLine drawn for it.
  /// </summary>
  private readonly BiDictionary<IOConnection, EditorLine> _LineDictionary = new();

  /// <summary>
  /// One element container can own several lines, hence a list per key.
  /// </summary>
  private readonly Dictionary<IIOElementContainer, List<EditorLine>> _EditorItemLines = [];

  private readonly Dictionary<EditorWorkspaceItem, Point> _CurrentlySelectedItems = [];

  private readonly List<IOElement> _CurrentlyHighlightedIOElements = [];

  private readonly List<EditorWorkspaceItem> _CurrentSearchResults = [];

  private WorkspaceItemInfo _CurrentlyHighlightedItem = null;

  private bool _CurrentlySelecting = false;
  private bool _AtLeastOneDraggingMovement = false;
  private IIOElement _CurrentSelectedIOElement = null;
  private IIOElementContainer _CurrentlySelectedIOElementContainer = null;
  private bool _SkipNextMouseUp;

  /// <summary>
  /// Clipboard state: the copied items and their connections, whether the paste is a cut, the paste
  /// anchor point and the cache used for the copy.
  /// </summary>
  private readonly List<EditorWorkspaceItem> _ClipboardCollection = [];
  private readonly List<ConnectionToRestore> _ClipboardConnections = [];
  private bool _CutInsteadOfCopy;
  private Point _SelectionCopyLocation;
  private EditorItemCache _ClipboardCache;
  /// <summary>
  /// Erased elements and lines are kept in these two lists.
  /// </summary>
  private readonly List<RemovedItemsAggregate> _ErasedElements = [];
  private readonly List<IIOConnection> _ErasedLines = [];

  /// <summary>
  /// These nullable points start as null, so code can tell a recorded start position apart from
  /// none.
  /// </summary>
  private Point? _PanningContentStartingPosition = null;
  private Point? _MultiSelectionGridStartingPosition = null;
  private Point? _DraggingStartPoint = null;
  private Point? _DraggingElementTopLeftCornerStartPoint = null;
  private readonly SelectionBorderItem _CurrentlySelectedItemsBorder;
  private FrameworkElement _CurrentSelectionSpanItem = null;
  private readonly Border _CurrentPlacementPreviewBorder;
  private EditorLine _HoveredLine;
  private EditorLine _SelectedLine;
  private readonly List<EditorLine> _FullItemLinesInSelection = [];
  /// <summary>
  /// Declared as the base builder type, but the downscaled implementation is the one created.
  /// </summary>
  private readonly SearchGridBuilder _SearchGridBuilder = new DownscaledSearchGridBuilder();

  #region Workspace settings
  private EditorItemCache _EditorItemCache = new();

  /// <summary>
  /// The workspace size ranges from 7440 x 7016 up to 25000 x 25000; ContentWidth and ContentHeight
  /// start at the minimum.
  /// </summary>
  private const double _MinWorkspaceWidth = 7440;
  private const double _MinWorkspaceHeight = 7016;
  private const double _MaxWorkspaceWidth = 25000;
  private const double _MaxWorkspaceHeight = 25000;
  private const int _RasterSize = 25;

  /// <summary>
  /// Alpha 75 of 255 makes the eraser roughly 29 percent opaque, so items beneath it stay visible.
  /// </summary>
  private static readonly Color _EraserColor = new()
  {
    A = 75,
    R = 230,
    G = 80,
    B = 80
  };
  /// <summary>
  /// A static brush shared by every workspace instance; it is the initial EraserFillBrush.
  /// </summary>
  private static readonly Brush _ActiveEraserFillBrush = new SolidColorBrush(_EraserColor);

  /// <summary>
  /// The default diameter of 30 lies inside the 10 to 100 range given by the two limits.
  /// </summary>
  private const double _EraserDiameter = 30;
  private const double _EraserDiameterMin = 10;
  private const double _EraserDiameterMax = 100;
  private readonly Ellipse _Eraser;

  private ZoomAndPanControl _ZoomAndPanControl;
  private Grid _ContentGridParent;

  private WorkspaceSettingsFlyout _WorkspaceSettingsFlyout;
  private TorleLor.Editor.Models.WorkspaceSettings _CurrentWorkspaceSettings;

  private ComboBox _SearchTypeComboBox;
  private Grid _PathFindingRasterGrid;

  private bool _MouseFollowerIsEnabled;
  private const double _FixedHorizontalOffset = 100;
  private const double _FixedVerticalOffset = -50;

  [ObservableProperty]
  private double _ContentWidth = _MinWorkspaceWidth;

  [ObservableProperty]
  private double _ContentHeight = _MinWorkspaceHeight;

  [ObservableProperty]
  private double _ContentScale = 1;

  [ObservableProperty]
  private double _HoverItemXCoordinate = 0;

  [ObservableProperty]
  private double _HoverItemYCoordinate = 0;

  /// <summary>
  /// NaN until a viewport size is assigned.
  /// </summary>
  [ObservableProperty]
  private double _ContentViewportWidth = double.NaN;

  [ObservableProperty]
  private double _ContentViewportHeight = double.NaN;

  [ObservableProperty]
  private WorkspaceDimensionMode _WorkspaceDimensionMode = WorkspaceDimensionMode.Min;

  [ObservableProperty]
  private bool _EnableSnapping = true;

  [ObservableProperty]
  private bool _UseSmartLines = true;

  [ObservableProperty]
  private WorkspaceSetting _CurrentWorkspaceSetting;

  /// <summary>
  /// The attribute makes changes to CurrentMode also notify IsCurrentWorkspaceTheStructureBuilder,
  /// which is computed and has no notification of its own.
  /// </summary>
  [ObservableProperty]
  [NotifyPropertyChangedFor(nameof(IsCurrentWorkspaceTheStructureBuilder))]
  private CurrentEditorMode _CurrentMode;

  /// <summary>
  /// True only in StructureBuilderView mode.
  /// </summary>
  public bool IsCurrentWorkspaceTheStructureBuilder => CurrentMode == CurrentEditorMode.StructureBuilderView;

  [ObservableProperty]
  private CurrentEditorAction _CurrentAction;

  [ObservableProperty]
  private PathFindingFacade _PathFindingFacade = new();

  [ObservableProperty]
  private double _WorkspaceHeight;

  [ObservableProperty]
  private double _WorkspaceWidth;

  [ObservableProperty]
  private double _ContentOffsetX;

  [ObservableProperty]
  private double _ContentOffsetY;

  [ObservableProperty]
  private WorkspaceDimensionMode _DimensionMode;

  [ObservableProperty]
  private bool _AlwaysDisplayToolTipForLongDataKonfigSNames;

  [ObservableProperty]
  private bool _IsErasingModeSelectable = true;

  [ObservableProperty]
  private int _CurrentlySelectedItemCount;

  [ObservableProperty]
  private int _DataKonfigsInCache;

  [ObservableProperty]
  private int _MacrosInCache;

  [ObservableProperty]
  private int _ConnectionsInCache;

  [ObservableProperty]
  private double _CurrentEraserDiameter = _EraserDiameter;

  [ObservableProperty]
  private Brush _EraserFillBrush = _ActiveEraserFillBrush;

  [ObservableProperty]
  private PathMode _PathMode = PathMode.ByFastestPath;

  [ObservableProperty]
  private bool _ShowPathFindingRaster;

  [ObservableProperty]
  private SearchGrid _CurrentSearchGrid;

  // This is true, while the app is loading data
  // or doing stuff, where the use should not interfere
  [ObservableProperty]
  private bool _IsCurrentlyBusy;

  [ObservableProperty]
  private bool _IsToastVisible;

  [ObservableProperty]
  private string _CurrentlyBusyMessage = "";

  [ObservableProperty]
  private string _ToastMessage = "";
  #endregion

  /// <summary>
  /// Step order matters: the selection border must exist before its handlers are attached and it is
  /// added to its container. Setting CurrentMode here raises PropertyChanged before
  /// EditorWorkspace_PropertyChanged is subscribed, so no EditorModeChanged fires during
  /// construction.
  /// </summary>
  public EditorWorkspace(CurrentEditorMode startingMode)
  {
    // Replaces the grid created by the field initializer with one that does not clip its content
    // and carries the "Container" tag.
    ContentGrid = new()
    {
      ClipToBounds = false,
      Tag = "Container"
    };
    _CurrentlySelectedItemsBorder = new();
    AddDraggableItemHandler(_CurrentlySelectedItemsBorder);
    RegisterSelectionItemEventHandler(_CurrentlySelectedItemsBorder);

    SelectionBorderContainer = new()
    {
      ClipToBounds = true,
      HorizontalAlignment = HorizontalAlignment.Left,
      VerticalAlignment = VerticalAlignment.Top,
      IsHitTestVisible = true
    };
    SelectionBorderContainer.Children.Add(_CurrentlySelectedItemsBorder);

    _CurrentPlacementPreviewBorder = new()
    {
      Background = Brushes.BurlyWood,
      Opacity = 0.75,
      BorderThickness = new(1),
    };
    // SetResourceReference resolves the dotted border brush dynamically, so it follows changes to
    // that resource.
    _CurrentPlacementPreviewBorder.SetResourceReference(Border.BorderBrushProperty, "Black_Dotted_DrawingBrush");

    PreviewContainer = new()
    {
      ClipToBounds = true,
      HorizontalAlignment = HorizontalAlignment.Left,
      VerticalAlignment = VerticalAlignment.Top,
      IsHitTestVisible = true
    };
    PreviewContainer.Children.Add(_CurrentPlacementPreviewBorder);

    _Eraser = new()
    {
      HorizontalAlignment = HorizontalAlignment.Left,
      VerticalAlignment = VerticalAlignment.Top,
      IsHitTestVisible = false
    };
    // Both the eraser's size and its fill are bound to this control, so setting
    // CurrentEraserDiameter, for example to 50, resizes the ellipse to 50 x 50 in one step.
    _Eraser.SetBinding(Ellipse.FillProperty, new Binding(nameof(EraserFillBrush)) { Source = this });
    var diameterBinding = new Binding(nameof(CurrentEraserDiameter)) { Source = this };
    _Eraser.SetBinding(WidthProperty, diameterBinding);
    _Eraser.SetBinding(HeightProperty, diameterBinding);

    EraserContainerGrid = new()
    {
      ClipToBounds = true,
      Background = Brushes.Transparent
    };
    EraserContainerGrid.Children.Add(_Eraser);

    _CurrentWorkspaceSettings = CreateDefaultWorkspaceSettings();

    // Both DataKonfig modes start with the mode and settings bar hidden; every other mode keeps
    // the default of true.
    if (startingMode is CurrentEditorMode.DataKonfigUsage or CurrentEditorMode.DataKonfigValues)
      ShowModeAndSettingsBar = false;

    CurrentMode = startingMode;
    ResetEditorAction();

    // Focusable is needed for the workspace to take keyboard focus and receive the KeyDown events
    // subscribed below.
    Focusable = true;
    RegisterLocalEventHandler();
  }

  /// <summary>
  /// Starts in Setup mode; a parameterless constructor also lets XAML create the control.
  /// </summary>
  public EditorWorkspace() : this(CurrentEditorMode.Setup) { }

  /// <summary>
  /// The position is measured relative to this control, not to the window.
  /// </summary>
  public (double, double) GetMousePosition()
    => Mouse.GetPosition(this).ToTuple();

  /// <summary>
  /// Uses the same defaults as the field initializers: minimum dimensions, Min mode, snapping and
  /// smart lines on, fastest path.
  /// </summary>
  private TorleLor.Editor.Models.WorkspaceSettings CreateDefaultWorkspaceSettings()
    => new()
    {
      DimensionHeight = _MinWorkspaceHeight,
      DimensionWidth = _MinWorkspaceWidth,
      DimensionMode = WorkspaceDimensionMode.Min,
      EnableSnapping = true,
      UseSmartLines = true,
      PathMode = PathMode.ByFastestPath,
    };

  private void RegisterLocalEventHandler()
  {
    KeyDown += ParentElement_KeyDown;
    PropertyChanged += EditorWorkspace_PropertyChanged;
    Loaded += EditorWorkspace_Loaded;
  }

  /// <summary>
  /// Connects the selection border's three events to the workspace's handlers.
  /// </summary>
  private void RegisterSelectionItemEventHandler(SelectionBorderItem borderItem)
  {
    borderItem.InspectDatakonfigChanges += InspectDKChangesItem_InspectDatakonfigChanges;
    borderItem.TransformLines += BorderItem_TransformLines;
    borderItem.RemoveElements += BorderItem_RemoveElements;
  }

  public event EventHandler ItemCacheUpdated;
  public event EventHandler<OpenCacheAnalysisWindowEventArgs> OpenCacheAnalysisWindowRequest;
  public event EventHandler<CurrentEditorMode> EditorModeChanged;
  public event EventHandler LoadingFinished;
  public event AsyncBusyMessageHandler<BusyMessage> IsBusy;
  public event EventHandler<SearchHasBeenUpdatedEventArgs> SearchHasBeenUpdated;

  /// <summary>
  /// Cache counts are refreshed only when the sender is an EditorItemCache, but ItemCacheUpdated is
  /// forwarded with the original sender in every case.
  /// </summary>
  private void EditorItemCache_ContentUpdated(object sender, EventArgs e)
  {
    if (sender is EditorItemCache cache)
      SetCacheProperties(cache);
    ItemCacheUpdated?.Invoke(sender, e);
  }

  private void EditorWorkspace_PropertyChanged(object sender, PropertyChangedEventArgs e)
  {
    // A null or empty PropertyName conventionally means all properties changed; this handler
    // ignores that case, so such a notification does not raise EditorModeChanged.
    if (string.IsNullOrWhiteSpace(e.PropertyName))
      return;

    switch (e.PropertyName)
    {
      case nameof(CurrentMode):
        OnEditorModeChanged();
        break;

      default:
        break;
    }
  }

  private void OnEditorModeChanged()
  {
    EditorModeChanged?.Invoke(this, CurrentMode);
  }

  /// <summary>
  /// WPF can raise Loaded again when the control re-enters the visual tree, so the handler
  /// unsubscribes first to run the startup only once. It raises the mode event the constructor
  /// could not, then positions the view and forces a layout pass before layers are set up.
  /// LoadingFinished is raised last, after all of these steps.
  /// </summary>
  private void EditorWorkspace_Loaded(object sender, RoutedEventArgs e)
  {
    Loaded -= EditorWorkspace_Loaded;
    OnEditorModeChanged();

    BringZoomAndPanControlInDefaultPosition();

    UpdateLayout();

    SetupLayers();

    LoadingFinished?.Invoke(this, EventArgs.Empty);
  }

  private const double _DinA4Width = 2480;
  private const double _DinA4Height = 3508;
  /// <summary>
  /// Currently this only tries to pan so that all items are in view.
  /// </summary>
  private void BringZoomAndPanControlInDefaultPosition()
  {
    TryPanToAllItems();
  }

  /// <summary>
  /// Overriding the default style key makes WPF apply the implicit style defined for the
  /// EditorWorkspace type rather than the base class's style.
  /// </summary>
  static EditorWorkspace() { DefaultStyleKeyProperty.OverrideMetadata(typeof(EditorWorkspace), new FrameworkPropertyMetadata(typeof(EditorWorkspace))); }
}
