/*
 * Backs the text annotation template: bound properties drive the text box's size, font and three
 * inner brushes, and SetStatus, the mouse handlers and the idle-brush dependency properties all
 * rewrite those brushes. Edits flow out as events: typing updates ContainerText through the
 * binding, the PropertyChanged hook raises TextChanged, and the corner thumb resizes within lower
 * limits and raises DimensionsChanged once the drag ends. Highlighting arrives as a messenger
 * message that is registered on Loaded and unregistered on Unloaded, so ControlMessenger has to be
 * set before the item loads. A read-only flag, fixed at construction, blocks focus, typing and
 * resizing.
 */
using CommunityToolkit.Mvvm.Messaging;

using SiMon_Classes;

using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;

using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorleLor.Editor.Controls.Workspace;

/// <summary>
/// A simple text to type in the <see cref="WorkspaceControl"/>.
/// </summary>
public partial class TextAnnotationItem : EditorWorkspaceItem, ITextAnnotationEditorItem
{
    #region Fields

    /// <summary>
    /// These are the lower limits for the resize drag and equal the initial 120 by 60 container
    /// size, so an item cannot be dragged smaller than its default.
    /// </summary>
    private const double _MinHeight = 60;
    private const double _MinWidth = 120;

    /// <summary>
    /// Semi-transparent greys with alpha 50 and 100 of 255; the lighter one is the default idle
    /// text background, and the darker one is used while hovered.
    /// </summary>
    internal static readonly Color _LightGreyColor = Color.FromArgb(50, 20, 20, 20);
    internal static readonly Color _DarkerGreyColor = Color.FromArgb(100, 35, 35, 35);

    internal static readonly SolidColorBrush _LightGreyBrush = new SolidColorBrush(_LightGreyColor);
    internal static readonly SolidColorBrush _DarkerGreyBrush = new SolidColorBrush(_DarkerGreyColor);

    #region Invariants

    /// <summary>
    /// Set only by the constructor and carried into copies by CreateNewInstance. When true, focus,
    /// typed text and resizing are suppressed, and TextChanged is never raised.
    /// </summary>
    private readonly bool _IsReadOnly;

    #endregion

    #region Variables

    /// <summary>
    /// Matched against the highlight message's items; while it is null, highlight messages are
    /// ignored.
    /// </summary>
    private AnnotationItemData _Data;

    #region Background

    private SolidColorBrush _CurrentInnerBorderBrush = Brushes.Black;
    private SolidColorBrush _CurrentInnerBackgroundBrush = _LightGreyBrush;
    private SolidColorBrush _CurrentInnerForegroundBrush = Brushes.Black;

    #endregion

    #region Annotation

    private double _AnnotationFontSize = 12;
    private string _ContainerText = "";
    private double _ContainerHeight = 60;
    private double _ContainerWidth = 120;
    private FontWeight _AnnotationFontWeight = FontWeights.Normal;

    #endregion

    private bool _IsMouseCurrentlyOverControl = false;
    private bool _TextBoxHasFocus = false;

    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Constructs the <see cref="EditorWorkspaceItem"/> with the default values.
    /// </summary>
    public TextAnnotationItem(bool isReadOnly = false)
    {
        InitializeComponent();

        IdleBackgroundBrush = Brushes.Transparent;
        // Listens to the item's own change notifications so that ContainerText edits can be
        // forwarded as TextChanged.
        PropertyChanged += SimpleTextItem_PropertyChanged;
        _IsReadOnly = isReadOnly;
        // Registration runs on every Loaded and removal on every Unloaded, so an item taken out of
        // the tree and added back subscribes again.
        Loaded += TextAnnotationItem_Loaded;
        Unloaded += TextAnnotationItem_Unloaded;
    }

    private void TextAnnotationItem_Loaded(object sender, RoutedEventArgs e)
    {
        RegisterHighlightingMessage();
    }

    private void TextAnnotationItem_Unloaded(object sender, RoutedEventArgs e)
    {
        UnregisterHighlightingMessage();
    }

    #endregion

    #region Methods

    public override EditorWorkspaceItem CreateNewInstance()
    {
        // The new item keeps the read-only flag and the messenger but nothing else; CopySettings
        // transfers the size, font, brushes and text.
        return new TextAnnotationItem(_IsReadOnly)
        {
            ControlMessenger = ControlMessenger
        };
    }

    public override void CopySettings(EditorWorkspaceItem itemToCopyFrom)
    {
        // Sources that are not text annotations are ignored without error. The text is assigned
        // last, and through the PropertyChanged hook that raises TextChanged on this item unless
        // it is read-only.
        if (itemToCopyFrom is not TextAnnotationItem textItem)
            return;

        ContainerWidth = textItem.ContainerWidth;
        ContainerHeight = textItem.ContainerHeight;
        AnnotationFontSize = textItem.AnnotationFontSize;
        AnnotationFontWeight = textItem.AnnotationFontWeight;
        IdleBackgroundBrush = textItem.IdleBackgroundBrush;
        IdleTextBackgroundBrush = textItem.IdleTextBackgroundBrush;
        IdleTextForegroundBrush = textItem.IdleTextForegroundBrush;
        ContainerText = textItem.ContainerText;
    }

    private void SimpleTextItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only ContainerText is watched. The binding updates it on every keystroke, so subscribers
        // receive the whole text after each change.
        switch (e.PropertyName)
        {
            case nameof(ContainerText):
                if (!_IsReadOnly )
                    RaiseTextChanged(ContainerText);
                break;
        }
    }
    #endregion

    #region ITextAnnotationEditorItem

    /// <summary>
    /// Raised once per resize drag with the final size, not on every step.
    /// </summary>
    public event EventHandler<(double width, double height)>? DimensionsChanged;
    public event EventHandler<string>? TextChanged;

    #region Properties

    public AnnotationType AnnotationType => AnnotationType.Text;

    public AnnotationItemData Data
    {
        get { return _Data; }
        set { SetProperty(ref _Data, value); }
    }

    #region Background

    public SolidColorBrush CurrentInnerBorderBrush
    {
        get { return _CurrentInnerBorderBrush; }
        set { SetProperty(ref _CurrentInnerBorderBrush, value); }
    }

    public SolidColorBrush CurrentInnerBackgroundBrush
    {
        get { return _CurrentInnerBackgroundBrush; }
        set { SetProperty(ref _CurrentInnerBackgroundBrush, value); }
    }

    public SolidColorBrush CurrentInnerForegroundBrush
    {
        get { return _CurrentInnerForegroundBrush; }
        set { SetProperty(ref _CurrentInnerForegroundBrush, value); }
    }

    #endregion

    /// <summary>
    /// Set true when the mouse enters, and false when it leaves, either the text grid or the sizing
    /// grid.
    /// </summary>
    public bool IsMouseCurrentlyOverControl
    {
        get { return _IsMouseCurrentlyOverControl; }
        set { SetProperty(ref _IsMouseCurrentlyOverControl, value); }
    }

    /// <summary>
    /// Follows the text box's keyboard focus through the got-focus and lost-focus handlers.
    /// </summary>
    public bool TextBoxHasFocus
    {
        get { return _TextBoxHasFocus; }
        set { SetProperty(ref _TextBoxHasFocus, value); }
    }

    #region Annotation

    public double AnnotationFontSize
    {
        get { return _AnnotationFontSize; }
        set { SetProperty(ref _AnnotationFontSize, value); }
    }

    public string ContainerText
    {
        get { return _ContainerText; }
        set { SetProperty(ref _ContainerText, value); }
    }

    public double ContainerHeight
    {
        get { return _ContainerHeight; } 
        set { SetProperty(ref _ContainerHeight, value); }
    }

    public double ContainerWidth
    {
        get { return _ContainerWidth; }
        set { SetProperty(ref _ContainerWidth, value); }
    }

    public FontWeight AnnotationFontWeight
    {
        get { return _AnnotationFontWeight; }
        set { SetProperty(ref _AnnotationFontWeight, value); }
    }

    #endregion

    #endregion

    #region Events

    #region Highlight Message Handling

    /// <summary>
    /// Messager handler for the start of a simulation or a highlighting message set.
    /// To start highlighting, the Messenger has to be registered first via <see cref="IMessengerExtensions.Register{TMessage}(IMessenger, object, MessageHandler{object, TMessage})"/>.
    /// </summary>
    protected void HighlightPageItemsMessageHandler(object recipient, HighlightPageItemsMessage message)
    {
        // Read once into a local so the null check and the lookup see the same value.
        var data = Data;

        if (data == null)
            return;

        // Every message sets the highlight state one way or the other, so a message that does not
        // contain this item's Data passes false.
        bool highlightPageItem = message.ItemsToHighlight.Contains(data);

        SetHighlight(highlightPageItem);

        if (highlightPageItem)
            Trace.TraceInformation($"TextAnnotation {ID} should be highlighted");
    }

    private void RegisterHighlightingMessage()
    {
        // Without a messenger nothing is registered, and highlight messages never reach this item.
        if (ControlMessenger is not IMessenger messenger)
            return;

        messenger.Register<HighlightPageItemsMessage>(this, HighlightPageItemsMessageHandler);
    }

    private void UnregisterHighlightingMessage()
    {
        if (ControlMessenger is not IMessenger messenger)
            return;

        messenger.Unregister<HighlightPageItemsMessage>(this);
    }

    #endregion

    /// <summary>
    /// After the base status change, rewrites the three inner brushes. Idle uses the idle text
    /// brushes with no border, hover uses HoverBackgroundBrush as the border with white text on
    /// dark grey, and selection shows white text on a transparent background. Any other status
    /// leaves the brushes as they were.
    /// </summary>
    public override void SetStatus(EditorItemStatus status)
    {
        base.SetStatus(status);

        switch (status)
        {
            case EditorItemStatus.Idle:
                CurrentInnerBorderBrush = Brushes.Transparent; 
                CurrentInnerForegroundBrush = IdleTextForegroundBrush;
                CurrentInnerBackgroundBrush = IdleTextBackgroundBrush;
                break;
            case EditorItemStatus.Hovered:
                CurrentInnerBorderBrush = HoverBackgroundBrush;
                CurrentInnerForegroundBrush = Brushes.White;
                CurrentInnerBackgroundBrush = _DarkerGreyBrush;
                break;
            case EditorItemStatus.Selected:
                CurrentInnerBorderBrush = Brushes.Transparent; 
                CurrentInnerForegroundBrush = Brushes.White;
                CurrentInnerBackgroundBrush = Brushes.Transparent;
                break;
        }
    }

    /// <summary>
    /// Reapplies the current status's brushes. It runs after the mouse leaves and when an idle
    /// brush changes, so a new idle brush shows immediately while the item is idle.
    /// </summary>
    private void ResetStatus() => SetStatus(CurrentStatus);

    #endregion

    #endregion

    #region Resizer

    private void ResizerThumb_DragCompleted(object sender, DragCompletedEventArgs e)
    {
        // A read-only item never reports a size.
        if (_IsReadOnly)
            return;

        var height = ContainerHeight;
        var width = ContainerWidth;

        RaiseDimensionsChanged(width, height);
    }

    /// <summary>
    /// Adds the drag offset to the current size and clamps each axis at its minimum. For example, a
    /// width of 130 moved by −25 gives 105 and is raised to 120, while a height of 60 moved by +15
    /// becomes 75.
    /// </summary>
    private void ResizerThumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
        if (_IsReadOnly)
            return;

        var oldHeight = ContainerHeight;
        var oldWidth = ContainerWidth;
        double deltaHorizontal = e.HorizontalChange;
        double deltaVertical = e.VerticalChange;

        double newHeight = oldHeight + deltaVertical;
        double newWidth = oldWidth + deltaHorizontal;

        if (oldHeight + deltaVertical < _MinHeight)
            newHeight = _MinHeight;

        if (oldWidth + deltaHorizontal < _MinWidth)
            newWidth = _MinWidth;

        ContainerHeight = newHeight;
        ContainerWidth = newWidth;
    }

    private void RaiseDimensionsChanged(double width, double height) => DimensionsChanged?.Invoke(this, (width, height));
    private void RaiseTextChanged(string text) => TextChanged?.Invoke(this, text);

    #endregion

    #region Mouse Handling

    private void TextBoxGotKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
    {
        TextBoxHasFocus = true;
    }

    private void TextBoxLostKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
    {
        TextBoxHasFocus = false;
    }

    /// <summary>
    /// Applies hover colours directly with a black border rather than HoverBackgroundBrush. The
    /// sizing grid raises this too, so hovering the resize corner looks the same as hovering the
    /// text.
    /// </summary>
    private void InnerControl_MouseEnter(object sender, MouseEventArgs e)
    {
        base.Container_MouseEnter(sender, e);
        IsMouseCurrentlyOverControl = true;
        CurrentInnerBorderBrush = Brushes.Black;
        CurrentInnerForegroundBrush = Brushes.White;
        CurrentInnerBackgroundBrush = _DarkerGreyBrush;
    }

    private void InnerControl_MouseLeave(object sender, MouseEventArgs e)
    {
        // The base leave handler runs first, so ResetStatus restores the brushes of whatever
        // status it leaves behind.
        base.Container_MouseLeave(sender, e);
        IsMouseCurrentlyOverControl = false;
        ResetStatus();
    }

    #endregion

    #region Dependency Properties for InnerControl

    /// <summary>
    /// Inner text background brush when in idle state.
    /// </summary>
    public SolidColorBrush IdleTextBackgroundBrush
    {
        get { return (SolidColorBrush)GetValue(IdleTextBackgroundBrushProperty); }
        set { SetValue(IdleTextBackgroundBrushProperty, value); }
    }

    /// <summary>
    /// Inner text background brush in idle state.
    /// </summary>
    public static readonly DependencyProperty IdleTextBackgroundBrushProperty =
        DependencyProperty.Register(nameof(IdleTextBackgroundBrush), typeof(SolidColorBrush), typeof(TextAnnotationItem), new PropertyMetadata(_LightGreyBrush, IdleTextBackgroundBrushPropertyChanged));

    /// <summary>
    /// A changed idle brush is reapplied through the current status; while the item is hovered or
    /// selected, it appears only once the item returns to idle.
    /// </summary>
    private static void IdleTextBackgroundBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not TextAnnotationItem item)
            return;

        item.ResetStatus();
    }

    /// <summary>
    /// Inner text foreground brush when in idle state.
    /// </summary>
    public SolidColorBrush IdleTextForegroundBrush
    {
        get { return (SolidColorBrush)GetValue(IdleTextForegroundBrushProperty); }
        set { SetValue(IdleTextForegroundBrushProperty, value); }
    }

    /// <summary>
    /// Inner text brush in idle state.
    /// </summary>
    public static readonly DependencyProperty IdleTextForegroundBrushProperty =
        DependencyProperty.Register(nameof(IdleTextForegroundBrush), typeof(SolidColorBrush), typeof(TextAnnotationItem), new PropertyMetadata(Brushes.Black, IdleTextForegroundBrushPropertyChanged));

    private static void IdleTextForegroundBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not TextAnnotationItem item)
            return;

        item.ResetStatus();
    }

    #endregion

    private void TextBox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // While read-only, the text box is kept from taking keyboard focus at all.
        if (_IsReadOnly)
            e.Handled = true;
    }

    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // While read-only, typed characters are dropped before they reach the text box.
        if (_IsReadOnly)
            e.Handled = true;
    }
}
