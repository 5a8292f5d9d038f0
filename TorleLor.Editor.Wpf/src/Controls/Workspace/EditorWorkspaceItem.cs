/*
 * Provides the shared behaviour of items placed on the workspace: it turns mouse and drag events
 * from its container into its own events, and keeps CurrentBackgroundBrush in step with the item's
 * status. Handlers named Container_* are meant to be wired to a derived item's template, such as a
 * Thumb, and each raises the matching event with this item as sender. Mouse enter and leave change
 * the status only while the item is not selected, and SetStatus then picks the idle, hover or
 * selected brush. Cloning goes through CreateNewInstance, which derived items override; the base
 * version returns null.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Controls.Workspace;

public class EditorWorkspaceItem : EditorItemBase, IEditorWorkspaceItem, IDraggableContainer
{
    #region Brushes

    /// <summary>
    /// Backing field for CurrentBackgroundBrush; it starts as the idle brush, so the item has a
    /// background before any status is set.
    /// </summary>
    private SolidColorBrush _CurrentBackgroundBrush;
    #endregion // #region Brushes

    #region Constructors

    /// <summary>
    /// The messenger is passed to the base; the parameterless form is the one SpawnNewInstance can
    /// reach through Activator.
    /// </summary>
    public EditorWorkspaceItem( IMessenger messenger ) : base( messenger )
    {
        _CurrentBackgroundBrush = IdleBackgroundBrush;
        OnPropertyChanged( nameof( CurrentBackgroundBrush ) );
    }

    public EditorWorkspaceItem()
    {
        _CurrentBackgroundBrush = IdleBackgroundBrush;
        OnPropertyChanged( nameof( CurrentBackgroundBrush ) );
    }

    #endregion // #region Constructors


    #region IEditorWorkspaceItem
    /// <summary>
    /// Returns whatever CreateNewInstance gives, so on a type that does not override it the clone
    /// is null.
    /// </summary>
    public IEditorWorkspaceItem CreateClone() => CreateNewInstance();
    public void UpdateVisuals() => this.UpdateLayout();

    public EditorWorkspaceItem? SpawnNewInstance()
    {
        // Creates an item of the runtime type through its public parameterless constructor;
        // Activator throws MissingMethodException for a type without one, and the new item carries
        // none of this item's settings.
        return Activator.CreateInstance( GetType() ) as EditorWorkspaceItem;
    }
    #endregion // #region IEditorWorkspaceItem


    #region Public API
    public virtual EditorWorkspaceItem? CreateNewInstance()
    {
        return null;
    }

    /// <summary>
    /// Reads the item's place from its left and top margin, so items are positioned by margin: a
    /// Margin of 40,25 gives (40, 25).
    /// </summary>
    public (double, double) Position => new(Margin.Left, Margin.Top);

    public virtual void CopySettings(EditorWorkspaceItem itemToCopyFrom)
    {
        // Implement in derived classes to copy specific settings
    }

    public virtual void ReorderIOs()
    {
    }

    public virtual ICommand ReorderIOsCommand => new RelayCommand(ReorderIOs, () => true);

    public double ItemHeight => GetItemSize().Height;
    public double ItemWidth => GetItemSize().Width;

    /// <summary>
    /// The laid-out size; an item that is not on the canvas yet is measured first.
    /// </summary>
    private Size GetItemSize()
    {
        if (ActualWidth > 0 || ActualHeight > 0)
            return new Size(ActualWidth, ActualHeight);

        Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        return DesiredSize;
    }
    #endregion // #region Public API


    #region Observable Properties

    public SolidColorBrush CurrentBackgroundBrush
    {
        get => _CurrentBackgroundBrush;
        set => SetProperty( ref _CurrentBackgroundBrush, value);
    }


    /// <summary>
    /// Runs the base first, then maps the status to a background; any status outside these three
    /// leaves the current brush as it is.
    /// </summary>
    public override void SetStatus(EditorItemStatus status)
    {
        base.SetStatus(status);
        switch (status)
        {
            case EditorItemStatus.Idle:
                CurrentBackgroundBrush = IdleBackgroundBrush;
                break;
            case EditorItemStatus.Hovered:
                CurrentBackgroundBrush = HoverBackgroundBrush;
                break;
            case EditorItemStatus.Selected:
                CurrentBackgroundBrush = SelectedBackgroundBrush;
                break;
        }
    }
    #endregion // #region Observable Properties

    #region Event Handlers

    #region Custom Container Events
    public event DraggingStartedEventHandler? DragStarted;
    public event DraggingCompletedEventHandler? DragCompleted;
    public event DraggingDeltaEventHandler? DragDelta;
    public event ContainerMouseDownEventHandler? ContainerMouseDown;
    public event ContainerMouseDoubleClickEventHandler? ContainerMouseDoubleClick;
    public event ContainerMouseEnterEventHandler? ContainerMouseEnter;
    public event ContainerMouseLeaveEventHandler? ContainerMouseLeave;
    #endregion // #region Custom Container Events

    #region Other Events
    /// <summary>
    /// Wraps the text in an activity message and sends it on ControlMessenger; priority defaults to
    /// Normal.
    /// </summary>
    public void SendActivity( string text, MessagePriority priority = MessagePriority.Normal )
    {
        var messageToSend = new AddMessageToEditorActivityMessage( text, priority );
        ControlMessenger.Send( messageToSend );
    }
    /// <summary>
    /// Base items never match a filter; derived items override this to be found.
    /// </summary>
    public virtual bool DoesFilterStringMatch( string filter )
    {
        return false;
    }

    #endregion // #region Other Events

    #region Container Events

    /// <summary>
    /// The event is raised before the status check, so listeners hear of the hover even on a
    /// selected item, which keeps its selected colour.
    /// </summary>
    protected virtual void Container_MouseEnter( object sender, System.Windows.Input.MouseEventArgs e )
    {
        ContainerMouseEnter?.Invoke( this, PointerEventArgs.Empty );
        if ( CurrentStatus == EditorItemStatus.Selected ) return;
        SetStatus( EditorItemStatus.Hovered );
    }

    /// <summary>
    /// Leaving returns an unselected item to Idle, while a selected one stays selected.
    /// </summary>
    protected virtual void Container_MouseLeave( object sender, System.Windows.Input.MouseEventArgs e )
    {
        ContainerMouseLeave?.Invoke( this, PointerEventArgs.Empty );
        if ( CurrentStatus == EditorItemStatus.Selected ) return;
        SetStatus( EditorItemStatus.Idle );
    }

    protected virtual void Container_MouseDown( object sender, System.Windows.Input.MouseButtonEventArgs e )
    {
        Trace.TraceInformation( $"Mouse down on item {ListName}" );
        // Converts the WPF mouse button to the editor's pointer button before raising.
        ContainerMouseDown?.Invoke( this, new PointerButtonEventArgs(e.ChangedButton.ToPointerButton()) );
    }

    protected void Container_DragDelta( object sender, DragDeltaEventArgs e )
    {
        // Passes on the Thumb's reported change as it is; moving the item is left to whoever
        // handles DragDelta.
        DragDelta?.Invoke( this, new DraggingDeltaEventArgs( e.HorizontalChange, e.VerticalChange ) );
    }

    protected void Container_DragCompleted( object sender, DragCompletedEventArgs e )
    {
        Trace.TraceInformation( $"Drag completed for item {ListName}" );
        DragCompleted?.Invoke( this, new DraggingCompletedEventArgs( e.HorizontalChange, e.VerticalChange ) );
    }

    protected void Container_DragStarted( object sender, DragStartedEventArgs e )
    {
        Trace.TraceInformation( $"Drag started for item {ListName}" );
        DragStarted?.Invoke( this, new DraggingStartedEventArgs() );
    }

    protected void Container_MouseDoubleClick( object sender, System.Windows.Input.MouseButtonEventArgs e )
    {
        // Goes through RaiseMouseDoubleClick so that code without WPF mouse arguments can raise
        // the same event.
        RaiseMouseDoubleClick( sender, e );
    }

    protected void RaiseMouseDoubleClick( object sender, EventArgs e )
    {
        ContainerMouseDoubleClick?.Invoke( this, e );
        Trace.TraceInformation( $"Mouse double click on item {ListName}" );
    }
    #endregion // #region Container Events

    #endregion // #region Event Handlers

    #region Misc

    /// <summary>
    /// Type name followed by ListName in brackets, for example "ImageAnnotationItem (Logo)" when
    /// ListName is "Logo".
    /// </summary>
    public string TraceName => GetType().Name + $" ({ListName})";

    #endregion // #region Misc
}
