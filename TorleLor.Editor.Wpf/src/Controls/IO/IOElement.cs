/*
 * Connection point on a diagram item that holds its name, metadata, position and flags, and picks
 * its background brush from that state. UpdateCurrentBackgroundColor applies a fixed order of
 * precedence. It runs from the constructor, when selection or highlight changes, and on mouse
 * leave. Mouse enter overrides it with a hover colour that depends on the shared static
 * AvailableSelectionStatus. Each mouse handler, wired up in a derived control's XAML, runs its
 * virtual hook first and then raises this element's own event; right-button presses raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Controls.IO;

public partial class IOElement : EditorItemBase, IIOElement
{
    #region properties

    /// <summary>
    /// Static, so one assignment sets the selection mode for every element; each element reads it
    /// again on its next mouse enter.
    /// </summary>
    public static AvailableSelectionStatus AvailableSelectionStatus { get; set; }

    [ObservableProperty]
    private SolidColorBrush _CurrentBackgroundBrush = Brushes.Transparent;

    [ObservableProperty]
    private bool _CurrentlySelected;

    [ObservableProperty]
    private bool _CurrentlyHighlighted;

    [ObservableProperty]
    private string _IOName;

    [ObservableProperty]
    private ObservableCollection<clsStringStringKeyVal> _MetaProperties = new();

    [ObservableProperty]
    private int _Position;

    [ObservableProperty]
    private bool _IsRequired;

    [ObservableProperty]
    private bool _IsPlaceholder;

    [ObservableProperty]
    private bool _IsHidden;

    [ObservableProperty]
    private bool _IsConnectorLineVisible = true;

    [ObservableProperty]
    private clsDataKonfig.DataKonfigTyp _IODKType;

    [ObservableProperty]
    private string _DisplayName;

    [ObservableProperty]
    private string _FixedValue;

    [ObservableProperty]
    private int _Degree;

    [ObservableProperty]
    private IOElementType _IOElementType;

    [ObservableProperty]
    private IIOElementContainer _IOParent;

    [ObservableProperty]
    private bool _IsTrigger;

    /// <summary>
    /// Bindings to IsDataKonfigConnectionType refresh whenever the input type changes, because that
    /// property is computed from this one.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsDataKonfigConnectionType))]
    private MetaValueInputType _MetaValueInputType;
    
    [ObservableProperty]
    private double _LengthMultiplier = 1;
    
    [ObservableProperty]
    private bool _IsObsolete;
    
    [ObservableProperty]
    private bool _IsUnusable;

    #region IIOElement implementation

    /// <summary>
    /// Mirrors IOName; the setter discards whatever is assigned.
    /// </summary>
    public string PName { get => IOName; set { } }

    /// <summary>
    /// Only SetMetaProperties raises a change notification for this; adding items to MetaProperties
    /// directly does not refresh bindings to it.
    /// </summary>
    public bool HasMetaData => MetaProperties.Count > 0;

    public bool IsDataKonfigConnectionType => MetaValueInputType == MetaValueInputType.DataKonfig;

    #endregion IIOElement implementation

    #endregion properties

    protected static readonly SolidColorBrush NotSelectedRequiredBackgroundColor = Brushes.DarkSalmon;
    protected static readonly SolidColorBrush NotSelectedBackgroundColor = Brushes.White;
    protected static readonly SolidColorBrush SelectedBackgroundColor = Brushes.Green;
    protected static readonly SolidColorBrush HighlightedBackgroundColor = Brushes.Blue;
    protected static readonly SolidColorBrush SelectableMouseOverBackgroundColor = Brushes.LightGreen;
    protected static readonly SolidColorBrush NotSelectableMouseOverBackgroundColor = Brushes.Red;
    protected static readonly SolidColorBrush UnusableMouseOverBackgroundColor = Brushes.Red;

    public IOElement()
    {
        UpdateCurrentBackgroundColor();
    }

    /// <summary>
    /// The base returns the origin; subclasses override it with the connector's offset inside their
    /// own layout.
    /// </summary>
    public virtual Point GetIOConnectorPoint() => new(0, 0);

    /// <summary>
    /// IsUnusable and IsRequired have no such hook, so after changing either one, call
    /// UpdateCurrentBackgroundColor to refresh the brush.
    /// </summary>
    partial void OnCurrentlySelectedChanged(bool value) => UpdateCurrentBackgroundColor();

    partial void OnCurrentlyHighlightedChanged(bool value) => UpdateCurrentBackgroundColor();

    /// <summary>
    /// The first match wins: selected, highlighted, unusable, required, then white. For example, an
    /// element that is both required and highlighted shows blue, and turns salmon once the
    /// highlight is cleared.
    /// </summary>
    public void UpdateCurrentBackgroundColor()
    {
        if (CurrentlySelected)
        {
            CurrentBackgroundBrush = SelectedBackgroundColor;
        }
        else if (CurrentlyHighlighted)
        {
            CurrentBackgroundBrush = HighlightedBackgroundColor;
        }
        else if (IsUnusable == true)
        {
            CurrentBackgroundBrush = UnusableMouseOverBackgroundColor;
        }
        else if (IsRequired == true)
        {
            CurrentBackgroundBrush = NotSelectedRequiredBackgroundColor;
        }
        else
        {
            CurrentBackgroundBrush = NotSelectedBackgroundColor;
        }
    }

    public void SetMetaProperties(Dictionary<string, string> metaData)
    {
        // Clearing first means no key from an earlier call is kept; the dictionary source cannot
        // supply duplicate keys.
        MetaProperties.Clear();
        foreach (var (key, value) in metaData)
        {
            MetaProperties.Add(new(){ Key = key, Value = value });
        }
        // Raised by hand because changing the collection's items leaves the field itself
        // unchanged, so the generated setter never notifies.
        OnPropertyChanged(nameof(MetaProperties));
        OnPropertyChanged(nameof(HasMetaData));
    }

    protected void IOElementMouseEnterHandler(object sender, MouseEventArgs e)
    {
        // A selected element stays green on hover; otherwise red or light green shows whether a
        // click fits the current selection mode.
        if (CurrentlySelected)
        {
            CurrentBackgroundBrush = SelectedBackgroundColor;
        }
        else
        {
            var selectable = IsSelectable(AvailableSelectionStatus);
            CurrentBackgroundBrush = selectable ? SelectableMouseOverBackgroundColor : NotSelectableMouseOverBackgroundColor;
        }

        // The subclass hook runs before outside listeners are notified.
        OnMouseEnter();
        RaiseIOElementMouseEnter();
    }

    protected virtual void OnMouseEnter()
    {
    }

    /// <summary>
    /// Every type is selectable when the status is All. Input is also selectable under
    /// InputsOnly, and Output under OutputsOnly. For example, an Output element returns false under
    /// InputsOnly and shows red on hover.
    /// </summary>
    protected bool IsSelectable(AvailableSelectionStatus currentStatus)
    {
        return IOElementType switch
        {
            IOElementType.Input => currentStatus is AvailableSelectionStatus.All or AvailableSelectionStatus.InputsOnly,
            IOElementType.Output => currentStatus is AvailableSelectionStatus.All or AvailableSelectionStatus.OutputsOnly,
            _ => currentStatus is AvailableSelectionStatus.All
        };
    }

    protected void IOElementMouseLeaveHandler(object sender, MouseEventArgs e)
    {
        // Recomputes the brush from state instead of restoring a saved one, so the hover colour is
        // always replaced.
        UpdateCurrentBackgroundColor();

        OnMouseLeave();
        RaiseIOElementMouseLeave();
    }

    protected virtual void OnMouseLeave()
    {

    }

    protected void IOElementMouseDownHandler(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Right)
        {
            return;
        }

        // Converted into the editor's own pointer argument type before it is raised.
        var eventArgs = e.ToPointerButtonEventArgs();

        RaiseIOElementMouseDown(this, eventArgs);
    }

    #region own eventhandling

    public event PointerButtonEventHandler? IOElementMouseDown;

    private void RaiseIOElementMouseDown(object sender, PointerButtonEventArgs e)
    {
        IOElementMouseDown?.Invoke(sender, e);
    }

    public event EventHandler? IOElementMouseEnter;

    private void RaiseIOElementMouseEnter()
    {
        IOElementMouseEnter?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler? IOElementMouseLeave;

    private void RaiseIOElementMouseLeave()
    {
        IOElementMouseLeave?.Invoke(this, EventArgs.Empty);
    }

    #endregion own eventhandling

    #region IIOElement implementation

    public IIOElementContainer? GetParent() => IOParent;

    public IOElementType GetIOElementType()
    {
        return IOElementType;
    }

    /// <summary>
    /// Virtual so that subclasses can supply a label other than DisplayName.
    /// </summary>
    public virtual string GetDisplayName()
    {
        return DisplayName;
    }

    #endregion IIOElement implementation
}
