/*
 * Shows an image from the local image cache as a resizable workspace annotation. When the control
 * is loaded it asks the image handler service to fetch and store the file, builds a BitmapImage
 * from the configured images folder, and then registers for highlight messages, which it drops
 * again on unload. Resizing goes through a corner Thumb: each drag step changes ContainerWidth and
 * ContainerHeight within fixed minimums, and only the end of the drag reports the new size through
 * DimensionsChanged. SetStatus extends the base colouring with inner border, text and background
 * brushes, and changing either idle text brush reapplies the current status.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using Path = System.IO.Path;

 /// <summary>
 /// Interaction logic for ImageAnnotationItem.xaml
 /// </summary>
namespace TorleLor.Editor.Controls.Workspace;

public partial class ImageAnnotationItem : EditorWorkspaceItem, IImageAnnotationEditorItem
{
    #region consts

    /// <summary>
    /// Smallest size the resizer allows, and also the starting size of a new item.
    /// </summary>
    private const double _MinHeight = 60;
    private const double _MinWidth = 120;

    /// <summary>
    /// When true, the resizer's drag handlers return at once, so dragging cannot change the size.
    /// </summary>
    private readonly bool _IsReadOnly;
    private readonly string _FileName;
    private readonly IConfiguration _Configuration;
    private readonly IImageHandlerService _ImageHandlerService;

    #endregion // #region consts
    #region color Brushes
    /// <summary>
    /// Shared translucent greys with alpha 50 and 100 out of 255; the brushes are static, so every
    /// item uses the same instances.
    /// </summary>
    internal static readonly Color _LightGreyColor = Color.FromArgb( 50, 20, 20, 20 );
    internal static readonly Color _DarkerGreyColor = Color.FromArgb( 100, 35, 35, 35 );

    internal static readonly SolidColorBrush _LightGreyBrush = new( _LightGreyColor );
    internal static readonly SolidColorBrush _DarkerGreyBrush = new( _DarkerGreyColor );
    #endregion // #region color Brushes

    #region Dependency Properties

    /// <summary>
    /// Idle text background; any change calls ResetStatus, so an idle item shows the new brush at
    /// once rather than on its next status change.
    /// </summary>
    public static readonly DependencyProperty IdleTextBackgroundBrushProperty = DependencyProperty.Register(
        nameof( IdleTextBackgroundBrush ),
        typeof( SolidColorBrush ), typeof( ImageAnnotationItem ),
        new PropertyMetadata( _LightGreyBrush, IdleTextBackgroundBrushPropertyChanged ) );

    public SolidColorBrush IdleTextBackgroundBrush
    {
        get => (SolidColorBrush)GetValue( IdleTextBackgroundBrushProperty );
        set => SetValue( IdleTextBackgroundBrushProperty, value );
    }

    private static void IdleTextBackgroundBrushPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
        if ( d is not ImageAnnotationItem control ) return;
        control.ResetStatus();
    }

    /// <summary>
    /// Same pattern as the background: it defaults to black and reapplies the current status when
    /// changed.
    /// </summary>
    public static readonly DependencyProperty IdleTextForegroundBrushProperty = DependencyProperty.Register(
        nameof( IdleTextForegroundBrush ),
        typeof( SolidColorBrush ), typeof( ImageAnnotationItem ),
        new PropertyMetadata( Brushes.Black, IdleTextForegroundBrushPropertyChanged ) );

    public SolidColorBrush IdleTextForegroundBrush
    {
        get => (SolidColorBrush)GetValue( IdleTextForegroundBrushProperty );
        set => SetValue( IdleTextForegroundBrushProperty, value );
    }

    private static void IdleTextForegroundBrushPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
        if ( d is not ImageAnnotationItem control ) return;
        control.ResetStatus();
    }


    // Image Bindable Property
    public static readonly DependencyProperty AnnotationImageSourceProperty =
        DependencyProperty.Register(
            nameof( AnnotationImageSource ),
            typeof( BitmapImage ),
            typeof( ImageAnnotationItem ),
            new PropertyMetadata( null, AnnotationImageSourcePropertyChanged ) );

    public BitmapImage AnnotationImageSource
    {
        get => (BitmapImage)GetValue( AnnotationImageSourceProperty );
        set => SetValue( AnnotationImageSourceProperty, value );
    }

    private static void AnnotationImageSourcePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
        if ( d is not ImageAnnotationItem control ) return;
    }


    #endregion // #region Dependency Properties

    #region Constructors

    /// <summary>
    /// fileName is both the name sent to the image service and the path under the images folder;
    /// the item starts with a transparent idle background and does its loading in Loaded rather
    /// than here.
    /// </summary>
    public ImageAnnotationItem(IConfiguration configuration, IImageHandlerService imageHandlerService, string fileName, bool isReadOnly = false)
    { 
        InitializeComponent();
        _Configuration = configuration;
        _ImageHandlerService = imageHandlerService;
        _FileName = fileName;

        _IsReadOnly = isReadOnly;

        IdleBackgroundBrush = Brushes.Transparent;

        Loaded += ImageAnnotationItem_Loaded;
        Unloaded += ImageAnnotationItem_Unloaded;

        _IsReadOnly = isReadOnly;
    }

    /// <summary>
    /// Awaits the image before registering for highlights, so messages sent while the image is
    /// loading are not received; registration happens even when the image could not be stored.
    /// Loaded can fire again after the control is removed and re-added, and each time the image is
    /// requested again.
    /// </summary>
    private async void ImageAnnotationItem_Loaded( object sender, RoutedEventArgs e )
    {
        await SetupImageControl( _FileName );
        if ( IsLoaded ) RegisterHighlightingMessage();
    }
    /// <summary>
    /// Pairs with the registration in Loaded, so the messenger keeps no handler for an item that
    /// has left the visual tree.
    /// </summary>
    private void ImageAnnotationItem_Unloaded( object sender, RoutedEventArgs e )
    {
        UnregisterHighlightingMessage();
    }

    private async Task SetupImageControl(string fileName)
    {
        // Returns early, leaving neither picture nor text, when the service reports the image was
        // not stored.
        var imageIsStored = await _ImageHandlerService.TryRequestAndStoreFullImage( fileName );

        if (!imageIsStored)
        {
            return;
        }

        // The images folder comes from the Paths:Images configuration key; a missing or blank
        // value also leaves the item empty.
        var localImageDirectoryPath = _Configuration["Paths:Images"];

        if (string.IsNullOrWhiteSpace( localImageDirectoryPath )) return;

        var selectedImagePath = Path.Combine( localImageDirectoryPath, fileName );

        // UriKind.Absolute makes the Uri constructor throw UriFormatException if the combined path
        // is relative, so the configured folder must be an absolute path.
        var imageUri = new Uri( selectedImagePath, UriKind.Absolute );

        var image = new BitmapImage();
        // BitmapImage only accepts UriSource between BeginInit and EndInit; setting it after
        // EndInit throws.
        image.BeginInit();
        image.UriSource = imageUri;

        image.EndInit();

        AnnotationImageSource = image;
        // The file name becomes the tooltip text, and only after the picture has been set.
        ContainerText         = fileName;
    }

    public override EditorWorkspaceItem CreateNewInstance()
    {
        // The copy gets the same services, file name and read-only flag, so it loads the same
        // image in its own Loaded. ControlMessenger is set in the initializer, after the
        // constructor but before the copy can be loaded, so its highlight registration uses it.
        // Size, fonts and brushes are left to CopySettings.
        var newItem = new ImageAnnotationItem(_Configuration, _ImageHandlerService, _FileName, _IsReadOnly)
                      {
                          ControlMessenger = ControlMessenger
                      };
        return newItem;
    }

    public override void CopySettings( EditorWorkspaceItem itemToCopyFrom )
    {
        // Items of another type are ignored. Data and the image source are not copied; the picture
        // comes from the file name given at construction.
        if ( itemToCopyFrom is not ImageAnnotationItem imageItemToCopyFrom ) return;
        ContainerWidth           = imageItemToCopyFrom.ContainerWidth;
        ContainerHeight          = imageItemToCopyFrom.ContainerHeight;
        AnnotationFontSize       = imageItemToCopyFrom.AnnotationFontSize;
        AnnotationFontWeight     = imageItemToCopyFrom.AnnotationFontWeight;
        IdleBackgroundBrush      = imageItemToCopyFrom.IdleBackgroundBrush;
        IdleTextBackgroundBrush  = imageItemToCopyFrom.IdleTextBackgroundBrush;
        IdleTextForegroundBrush  = imageItemToCopyFrom.IdleTextForegroundBrush;
        ContainerText            = imageItemToCopyFrom.ContainerText;
    }

    private void SimpleTextItem_PropertyChanged( object? sender, System.ComponentModel.PropertyChangedEventArgs e )
    {
        switch ( e.PropertyName )
        {
            case nameof( ContainerText ):
                RaiseTextChanged( ContainerText );
                break;
        }
    }



    #endregion // #region Constructors

    #region Observable Properties

    /// <summary>
    /// Raised once per finished resize with the final width and height.
    /// </summary>
    public event EventHandler<(double Width, double Height)>? DimensionsChanged;
    public event EventHandler<string>? TextChanged;

    private AnnotationItemData? _Data;

    /// <summary>
    /// The annotation this item stands for; highlight messages are matched against it, so while it
    /// is null the item ignores them.
    /// </summary>
    public AnnotationItemData? Data
    {
        get => _Data;
        set => SetProperty( ref _Data, value );
    }

    public AnnotationType AnnotationType => AnnotationType.Image;

    private SolidColorBrush _CurrentInnerBorderBrush = Brushes.Black;

    public SolidColorBrush CurrentInnerBorderBrush
    {
        get => _CurrentInnerBorderBrush;
        set => SetProperty( ref _CurrentInnerBorderBrush, value );
    }

    private SolidColorBrush _CurrentInnerBackgroundBrush = _LightGreyBrush;

    public SolidColorBrush CurrentInnerBackgroundBrush
    {
        get => _CurrentInnerBackgroundBrush;
        set => SetProperty( ref _CurrentInnerBackgroundBrush, value );
    }

    private SolidColorBrush _CurrentInnerForegroundBrush = Brushes.Black;

    public SolidColorBrush CurrentInnerForegroundBrush
    {
        get => _CurrentInnerForegroundBrush;
        set => SetProperty( ref _CurrentInnerForegroundBrush, value );
    }

    /// <summary>
    /// True while the pointer is over the item; the XAML style uses it to show the resize corner.
    /// </summary>
    private bool _IsMouseCurrentlyOverControl;

    public bool IsMouseCurrentlyOverControl
    {
        get => _IsMouseCurrentlyOverControl;
        set => SetProperty( ref _IsMouseCurrentlyOverControl, value );
    }

    private bool _TextBoxHasFocus;

    public bool TextBoxHasFocus
    {
        get => _TextBoxHasFocus;
        set => SetProperty( ref _TextBoxHasFocus, value );
    }
    private double _AnnotationFontSize = 12;

    public double AnnotationFontSize
    {
        get => _AnnotationFontSize;
        set => SetProperty( ref _AnnotationFontSize, value );
    }
    private string _ContainerText = "";

    public string ContainerText
    {
        get => _ContainerText;
        set => SetProperty( ref _ContainerText, value );
    }

    private double _ContainerHeight = _MinHeight;

    public double ContainerHeight
    {
        get => _ContainerHeight;
        set => SetProperty( ref _ContainerHeight, value );
    }

    private double _ContainerWidth = _MinWidth;

    public double ContainerWidth
    {
        get => _ContainerWidth;
        set => SetProperty( ref _ContainerWidth, value );
    }

    private FontWeight _AnnotationFontWeight = FontWeights.Normal;

    public FontWeight AnnotationFontWeight
    {
        get => _AnnotationFontWeight;
        set => SetProperty( ref _AnnotationFontWeight, value );
    }

    protected void HighlightPageItemsMessageHandler( object recipient, HighlightPageItemsMessage message )
    {
        if (Data is not { } imageAnnotation) return;
        // Each message lists every item to highlight, so an item missing from the list is
        // un-highlighted; matching uses Contains, which relies on the equality of
        // AnnotationItemData.
        var isHighlighted = message.ItemsToHighlight.Contains(imageAnnotation);
                SetHighlight( isHighlighted );
                if (isHighlighted) Trace.TraceInformation($"TextAnnotation {ID} should be highlighted");
    }

    private void RegisterHighlightingMessage()
    {
        // Registers this item as recipient; with no messenger set the call is skipped and the item
        // never receives highlights.
        ControlMessenger?.Register<object, HighlightPageItemsMessage>( this, HighlightPageItemsMessageHandler );
    }

    private void UnregisterHighlightingMessage()
    {
        ControlMessenger?.Unregister<HighlightPageItemsMessage>( this );
    }

    #endregion // #region Observable Properties

    #region event handling
    #region status 

    /// <summary>
    /// The base first sets the outer background, and the inner brushes follow here. Idle reads the
    /// two dependency properties, which is why changing them reapplies the status.
    /// </summary>
    public override void SetStatus( EditorItemStatus status )
    {
        base.SetStatus( status );

        switch ( status )
        {
            case EditorItemStatus.Idle:
                CurrentInnerBorderBrush     = Brushes.Transparent;
                CurrentInnerForegroundBrush = IdleTextForegroundBrush;
                CurrentInnerBackgroundBrush = IdleTextBackgroundBrush;
                break;
            case EditorItemStatus.Hovered:
                CurrentInnerBorderBrush     = HoverBackgroundBrush;
                CurrentInnerForegroundBrush = Brushes.White;
                CurrentInnerBackgroundBrush  = _DarkerGreyBrush;
                break;
            case EditorItemStatus.Selected:
                CurrentInnerBorderBrush     = Brushes.Transparent;
                CurrentInnerForegroundBrush = Brushes.White;
                CurrentInnerBackgroundBrush = Brushes.Transparent;
                break;
        }

    }

    /// <summary>
    ///     When this status is reset, resets the current background to the correct <see cref="EditorItemStatus" />
    /// </summary>
    private void ResetStatus()
    {
        // Reapplies the status the item already has, refreshing every brush derived from it.
        SetStatus(CurrentStatus);
    }

    #endregion // #region status 

    /// <summary>
    /// Reports the size only when the drag ends, so listeners see one change per resize instead of
    /// one per mouse move.
    /// </summary>
    private void ResizerThumb_DragCompleted( object sender, DragCompletedEventArgs e )
    {
        if ( _IsReadOnly ) return;
        var newHeight = ContainerHeight;
        var newWidth  = ContainerWidth;
        RaiseDimensionsChanged( newWidth, newHeight );
    }

    /// <summary>
    /// Adds the drag change to the current size and clamps each side on its own at the minimum.
    /// With height 80 and a change of -35 the sum 45 is below 60, so height becomes 60; width 200
    /// with +30 becomes 230.
    /// </summary>
    private void ResizerThumb_DragDelta( object sender, DragDeltaEventArgs e )
    {
        if ( _IsReadOnly ) return;
        var currentHeight = ContainerHeight;
        var currentWidth  = ContainerWidth;

        var horizontalChange = e.HorizontalChange;
        var verticalChange = e.VerticalChange;

        var newHeight = currentHeight + verticalChange;
        var newWidth  = currentWidth + horizontalChange;

        if ( currentHeight + verticalChange < _MinHeight )
            newHeight = _MinHeight;

        if ( currentWidth + horizontalChange < _MinWidth )
            newWidth = _MinWidth;

        ContainerHeight = newHeight;
        ContainerWidth  = newWidth;
    }

    private void RaiseDimensionsChanged( double width, double height )
    {
        DimensionsChanged?.Invoke( this, (width, height) );
    }

    private void RaiseTextChanged( string text )
    {
        TextChanged?.Invoke( this, text );
    }

    /// <summary>
    /// Track whether the text box holds keyboard focus, through the TextBoxHasFocus property.
    /// </summary>
    private void TextBoxGotKeyboardFocusHandler( object sender, KeyboardFocusChangedEventArgs e )
    {
        TextBoxHasFocus = true;
    }

    private void TextBoxLostKeyboardFocusHandler( object sender, KeyboardFocusChangedEventArgs e )
    {
        TextBoxHasFocus = false;
    }

    #region Disable Base Handlers

    private void InnerControl_MouseEnter( object sender, MouseEventArgs e )
    {
        // The base handler raises ContainerMouseEnter and sets hover unless the item is selected.
        // The inner brushes are then forced to the hover look with a black border, even on a
        // selected item.
        Container_MouseEnter( sender, e );
        IsMouseCurrentlyOverControl = true;

        CurrentInnerBorderBrush     = Brushes.Black;
        CurrentInnerForegroundBrush = Brushes.White;
        CurrentInnerBackgroundBrush  = _DarkerGreyBrush;
    }

    private void InnerControl_MouseLeave( object sender, MouseEventArgs e )
    {
        Container_MouseLeave( sender, e );
        IsMouseCurrentlyOverControl = false;

        // Undoes the forced hover look by reapplying the current status, which after the base
        // handler is Idle for an unselected item and IsSelected otherwise.
        ResetStatus();
    }
    #endregion // #region Disable Base Handlers
    #endregion // #region event handling
}
