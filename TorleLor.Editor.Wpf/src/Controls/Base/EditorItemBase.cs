/*
 * Shared base of every editor control: the workspace, its items, IO elements, lines and settings
 * panels. It carries the item's ID, the messenger the editor controls talk through, the display
 * status with the brushes that derived items pick from for idle, hover and selected, and the
 * highlight and search-result markings. Messages meant for the user are raised as ItemMessage,
 * which the workspace shows as a toast.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Controls.Base;

[ObservableObject]
public partial class EditorItemBase : UserControl, IEditorItem
{
    private static readonly Effect _HighlightEffect = CreateMarkingEffect(Colors.Orange);
    private static readonly Effect _SearchResultEffect = CreateMarkingEffect(Colors.DodgerBlue);

    public EditorItemBase()
    {
    }

    public EditorItemBase(IMessenger messenger)
    {
        ControlMessenger = messenger;
    }

    /// <summary>
    /// The messenger the editor controls of one workspace talk through; null until it is set.
    /// </summary>
    public IMessenger ControlMessenger { get; set; }

    /// <summary>
    /// Every item starts with an ID of its own; items restored from the cache get the stored one.
    /// </summary>
    public Guid ID { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Name of the item in lists and traces.
    /// </summary>
    [ObservableProperty]
    private string _ListName;

    [ObservableProperty]
    private EditorItemStatus _CurrentStatus = EditorItemStatus.Idle;

    [ObservableProperty]
    private bool _IsHighlighted;

    [ObservableProperty]
    private bool _IsSearchResult;

    #region Brushes
    [ObservableProperty]
    private SolidColorBrush _IdleBackgroundBrush = Brushes.White;

    [ObservableProperty]
    private SolidColorBrush _HoverBackgroundBrush = new(Color.FromRgb(229, 241, 251));

    [ObservableProperty]
    private SolidColorBrush _SelectedBackgroundBrush = new(Color.FromRgb(255, 224, 178));

    /// <summary>
    /// Fill of the rectangle spanned while selecting several items; half transparent so the items
    /// under it stay visible.
    /// </summary>
    [ObservableProperty]
    private SolidColorBrush _SelectionBackgroundBrush = new(Color.FromArgb(60, 30, 144, 255));

    [ObservableProperty]
    private SolidColorBrush _IdleStrokeBrush = Brushes.Black;

    [ObservableProperty]
    private SolidColorBrush _HoverStrokeBrush = Brushes.DodgerBlue;

    [ObservableProperty]
    private SolidColorBrush _SelectedStrokeBrush = Brushes.DarkOrange;
    #endregion

    public event ItemMessageEventHandler ItemMessage;

    /// <summary>
    /// Derived items call the base first and then apply their own visuals for the status.
    /// </summary>
    public virtual void SetStatus(EditorItemStatus status)
    {
        CurrentStatus = status;
    }

    /// <summary>
    /// Called after every change of CurrentStatus.
    /// </summary>
    public virtual void CurrentStatusChanged(EditorItemStatus oldValue, EditorItemStatus newValue)
    {
    }

    partial void OnCurrentStatusChanged(EditorItemStatus oldValue, EditorItemStatus newValue)
    {
        CurrentStatusChanged(oldValue, newValue);
    }

    public virtual string GetDisplayName()
    {
        return ListName;
    }

    /// <summary>
    /// Marks the item, e.g. as an element of a highlighted layer.
    /// </summary>
    public void SetHighlight(bool isHighlighted)
    {
        IsHighlighted = isHighlighted;
        UpdateMarking();
    }

    /// <summary>
    /// Marks the item as found by the current search.
    /// </summary>
    public void SetSearchResult(bool isSearchResult)
    {
        IsSearchResult = isSearchResult;
        UpdateMarking();
    }

    /// <summary>
    /// Raises ItemMessage with the text for the user.
    /// </summary>
    protected void SendMessage(string message)
    {
        ItemMessage?.Invoke(this, new ItemMessageEventArgs(message));
    }

    /// <summary>
    /// A search result is marked over a highlight; without either the item has no marking.
    /// </summary>
    private void UpdateMarking()
    {
        Effect = IsSearchResult ? _SearchResultEffect : IsHighlighted ? _HighlightEffect : null;
    }

    private static Effect CreateMarkingEffect(Color color)
    {
        var effect = new DropShadowEffect
        {
            Color = color,
            ShadowDepth = 0,
            BlurRadius = 16,
            Opacity = 1
        };
        effect.Freeze();
        return effect;
    }
}
