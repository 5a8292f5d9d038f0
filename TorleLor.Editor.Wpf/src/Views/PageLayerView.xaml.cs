/*
 * Lets users reorder a list of page layers by dragging an item or pressing up and down buttons,
 * pick the active layer by double-click, set a layer's opacity from a combo box and highlight
 * elements through bound commands. A press records the start point, and a move past the system
 * drag distance starts a drag carrying the layer. Drag enter, over, leave and drop then create,
 * move and remove two adorners on the list's adorner layer. On drop, GetCurrentIndex maps the
 * mouse position to a target index and the layer is moved within the bound collection. The adorner
 * fields are shared by these handlers, so only one drag preview exists at a time.
 */
using SiMon_Classes;
using TorleLor.Editor.Models;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TorleLor.Editor.Views;

/// <summary>
/// Interaction logic for PageLayerView.xaml
/// </summary>
public partial class PageLayerView : UserControl
{
    #region Fields

    /// <summary>
    /// Mouse position at button press, taken relative to the root the same way MouseMove takes its
    /// positions, so the two can be subtracted.
    /// </summary>
    private Point _DragStartPoint;

    /// <summary>
    /// Both adorners are created in DragEnter and set back to null on drop or on a far enough
    /// leave; the null checks keep one pair per drag.
    /// </summary>
    private DragAdorner _DragAdorner;
    private DropPreviewAdorner _DropPreviewAdorner;

    /// <summary>
    /// Layer the adorners were added to, kept so they are removed from that same layer later.
    /// </summary>
    private AdornerLayer _AdornerLayer;

    // dragged content
    private DataTemplate _DragAdornerTemplate;

    #endregion

    #region Constructor

    public PageLayerView()
    {
        InitializeComponent();
        // Runs after InitializeComponent so the template resource from the markup can be found; if
        // it is not set, drags show no preview.
        TrySetDataTemplate();
    }

    #endregion

    #region Properties

    public EditorPageLayer ActiveLayer
    {
        get { return (EditorPageLayer)GetValue(ActiveLayerProperty); }
        set { SetValue(ActiveLayerProperty, value); }
    }

    /// <summary>
    /// Using a DependencyProperty as the backing store for ActiveLayer.  This enables animation, styling, binding, etc...
    /// </summary>
    public static readonly DependencyProperty ActiveLayerProperty =
        DependencyProperty.Register("ActiveLayer", typeof(EditorPageLayer), typeof(PageLayerView),
            new PropertyMetadata(null, ActiveLayerPropertyChanged));

    private static void ActiveLayerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    public ObservableCollection<EditorPageLayer> LayerItems
    {
        get { return (ObservableCollection<EditorPageLayer>)GetValue(LayerItemsProperty); }
        set { SetValue(LayerItemsProperty, value); }
    }

    /// <summary>
    /// Using a DependencyProperty as the backing store for LayerItems.  This enables animation, styling, binding, etc...
    /// </summary>
    public static readonly DependencyProperty LayerItemsProperty =
        DependencyProperty.Register("LayerItems", typeof(ObservableCollection<EditorPageLayer>), typeof(PageLayerView),
            new PropertyMetadata(null, LayerItemsPropertyChanged));

    private static void LayerItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    public static readonly DependencyProperty RemoveLayerCommandProperty = DependencyProperty.Register("RemoveLayerCommand", typeof(ICommand), typeof(PageLayerView));
    public ICommand RemoveLayerCommand
    {
        get => (ICommand)GetValue(RemoveLayerCommandProperty);
        set => SetValue(RemoveLayerCommandProperty, value);
    }

    public static readonly DependencyProperty HighlightElementsOnLayerCommandProperty = DependencyProperty.Register("HighlightElementsOnLayerCommand", typeof(ICommand), typeof(PageLayerView));
    public ICommand HighlightElementsOnLayerCommand
    {
        get => (ICommand)GetValue(HighlightElementsOnLayerCommandProperty);
        set => SetValue(HighlightElementsOnLayerCommandProperty, value);
    }

    
    public static readonly DependencyProperty HighlightSingleElementCommandProperty = DependencyProperty.Register("HighlightSingleElementCommand", typeof(ICommand), typeof(PageLayerView));
    public ICommand HighlightSingleElementCommand
    {
        get => (ICommand)GetValue(HighlightSingleElementCommandProperty);
        set => SetValue(HighlightSingleElementCommandProperty, value);
    }

    public static readonly DependencyProperty MoveSingleElementCommandProperty = DependencyProperty.Register("MoveSingleElementCommand", typeof(ICommand), typeof(PageLayerView));
    public ICommand MoveSingleElementCommand
    {
        get => (ICommand)GetValue(MoveSingleElementCommandProperty);
        set => SetValue(MoveSingleElementCommandProperty, value);
    }

    public static readonly DependencyProperty RemoveSingleElementCommandProperty = DependencyProperty.Register("RemoveSingleElementCommand", typeof(ICommand), typeof(PageLayerView));
    public ICommand RemoveSingleElementCommand
    {
        get => (ICommand)GetValue(RemoveSingleElementCommandProperty);
        set => SetValue(RemoveSingleElementCommandProperty, value);
    }

    #endregion

    #region Events

    /// <summary>
    /// The start point is recorded here, ahead of any MouseMove, which measures the drag distance
    /// from it.
    /// </summary>
    private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        _DragStartPoint = e.GetPosition(null);
    }
    private void ListBox_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed) return;

        ListBox listBox = sender as ListBox;
        if (listBox == null) return;

        Point mousePosition = e.GetPosition(null);
        Vector diff = _DragStartPoint - mousePosition;

        // Either axis is enough. Example: with a minimum horizontal distance of 4, moving 5 units
        // sideways starts the drag and moving 3 does not.
        bool hasDragged = Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                          Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance;
        if (!hasDragged) return;

        // Don't allow drag if the mouse click was not on an item.
        ListBoxItem draggedItem = GetListBoxItem(e.OriginalSource);
        // A press outside any item, such as on empty list space, starts no drag. The layer object
        // becomes the drag data that Drop reads back as EditorPageLayer, and DoDragDrop does not
        // return until the drag ends.
        if (draggedItem == null) return;

        // Get the dragged ListBoxItem object.
        object itemToDrag = listBox.ItemContainerGenerator.ItemFromContainer(draggedItem);

        // Initialize the drag.
        DragDrop.DoDragDrop(draggedItem, itemToDrag, DragDropEffects.Move);

        // The drag has ended, whether dropped, left or cancelled, so any preview still shown goes.
        if (_DragAdorner != null)
        {
            _AdornerLayer?.Remove(_DragAdorner);
            _DragAdorner = null;
        }
        if (_DropPreviewAdorner != null)
        {
            _AdornerLayer?.Remove(_DropPreviewAdorner);
            _DropPreviewAdorner = null;
        }
    }
    private void ListBox_DragEnter(object sender, DragEventArgs e)
    {
        // DragEnter fires again whenever the pointer crosses into a child element, so an existing
        // adorner means this drag already has its preview.
        if (_DragAdorner != null) return;
        // Without the template from TrySetDataTemplate no adorners are made, and DragOver then
        // returns at once.
        if (_DragAdornerTemplate == null) return;

        ListBox listBox = sender as ListBox;
        if (listBox == null) return;

        // Cache the drag data, as the actual format depends on the source.
        var acceptedData = e.Data.GetData(typeof(EditorPageLayer));
        var template = _DragAdornerTemplate;

        // Adorners sit on the layer above the ListBox, so they are drawn over its items without
        // changing its layout.
        _AdornerLayer = AdornerLayer.GetAdornerLayer(listBox);
        _DragAdorner = new DragAdorner(listBox, acceptedData, template);
        _AdornerLayer.Add(_DragAdorner);

        // The drop line is made only if none is left over from before.
        if (_DropPreviewAdorner != null) return;

        _DropPreviewAdorner = new DropPreviewAdorner(listBox);
        _AdornerLayer.Add(_DropPreviewAdorner);
    }
    private void ListBox_DragOver(object sender, DragEventArgs e)
    {
        if (_DragAdorner == null) return;

        // move dragged preview
        Point p = e.GetPosition((UIElement)sender);
        // Moves the floating copy to the pointer, in ListBox coordinates.
        _DragAdorner.UpdatePosition(p.X, p.Y);

        // handle placement preview
        if (_DropPreviewAdorner == null) return;

        // This is the item under the pointer (the hover target, not the layer being dragged); the
        // drop line goes at its top or bottom edge.
        ListBoxItem draggedListBoxItem = GetListBoxItem(e.OriginalSource);
        EditorPageLayer draggedListItem = default;
        if (draggedListBoxItem != null)
        {
            draggedListItem = draggedListBoxItem.DataContext as EditorPageLayer;
            if (draggedListItem != null)
            {
                Rect descendantBounds = VisualTreeHelper.GetDescendantBounds(draggedListBoxItem);
                // Top edge of the hovered item, in ListBox coordinates.
                double target = draggedListBoxItem.TranslatePoint(new Point(0, 0), (UIElement)sender).Y;

                var index = LayerItems.IndexOf(draggedListItem);
                var isFirst = index == 0;

                // Example: an item with top 40 and height 30 has its middle at 55. A pointer at 50
                // puts the line at 40, and one at 60 puts it at 40 + 8 + 30 = 78.
                var atTopHalf = p.Y < target + (descendantBounds.Height / 2);

                // Over the top half of the first item, the line is pinned to the ListBox's top
                // edge at 0.
                if (isFirst && atTopHalf)
                {
                    _DropPreviewAdorner
                        .UpdatePosition(0, 0, ((UIElement)sender).RenderSize.Width);
                }
                else
                {
                    if (atTopHalf)
                    {
                        _DropPreviewAdorner
                           .UpdatePosition(0, target, ((UIElement)sender).RenderSize.Width);
                    }
                    else
                    {
                        target += 8; // listbox item margin
                        _DropPreviewAdorner
                            .UpdatePosition(0, target + descendantBounds.Height, ((UIElement)sender).RenderSize.Width);
                    }

                }
            }
        }
    }
    private void ListBox_DragLeave(object sender, DragEventArgs e)
    {
        // DragLeave also fires when the pointer moves between child elements. A leave reported
        // inside the list's bounds is marked handled and keeps the adorners; a leave outside
        // them removes them.
        Point leavePosition = e.GetPosition((UIElement)sender);
        Size listSize = ((UIElement)sender).RenderSize;
        if (leavePosition.X > 0 && leavePosition.Y > 0 && leavePosition.X < listSize.Width && leavePosition.Y < listSize.Height)
        {
            e.Handled = true;
        }
        else
        {
            if (_DragAdorner != null)
            {
                _AdornerLayer?.Remove(_DragAdorner);
                _DragAdorner = null;
            }
            if (_DropPreviewAdorner != null)
            {
                _AdornerLayer?.Remove(_DropPreviewAdorner);
                _DropPreviewAdorner = null;
            }
        }
    }

    private void ListBox_Drop(object sender, DragEventArgs e)
    {
        // Adorners are removed first, so they disappear even when the drop is rejected by a check
        // below.
        if (_DragAdorner != null)
        {
            _AdornerLayer?.Remove(_DragAdorner);
            _DragAdorner = null;
        }
        if (_DropPreviewAdorner != null)
        {
            _AdornerLayer?.Remove(_DropPreviewAdorner);
            _DropPreviewAdorner = null;
        }

        // Check if the source of the drag event a ListBox
        ListBox listbox = sender as ListBox;
        if (listbox == null) return;

        // Get the dragged ListBoxItem list
        ObservableCollection<EditorPageLayer> dragItemList = listbox.ItemsSource as ObservableCollection<EditorPageLayer>;
        // Only an ObservableCollection source can be reordered in place with Move.
        if (dragItemList == null) return;

        // Get the dragged EditorPageLayer item
        var dragItemListing = e.Data.GetData(typeof(EditorPageLayer));
        EditorPageLayer dragItem = dragItemListing as EditorPageLayer;
        if (dragItem == null) return;

        // Find the drop target
        Point mousePosition = e.GetPosition(listbox);
        var oldIndex = dragItemList.IndexOf(dragItem);
        // A result of -1 means the pointer is over no item.
        var newIndex = GetCurrentIndex(listbox, mousePosition, oldIndex);

        // Don't allow drops in space not occupied by list items or the exact same position
        if (newIndex < 0) return;
        // Move raises a single move notification, so the ListBox shifts the one item instead of
        // rebuilding the list.
        if (oldIndex != newIndex)
        {
            dragItemList.Move(oldIndex, newIndex);
        }

        // Writes the source list back into LayerItems; when LayerItems is the ListBox's
        // ItemsSource, this is the same object.
        LayerItems = dragItemList;
    }

    private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        ListBox lb = sender as ListBox;
        EditorPageLayer selectedItem = default;
        if (lb != null)
        {
            selectedItem = lb.SelectedItem as EditorPageLayer;
            if (selectedItem == null) return;
        }
        else return;

        // Sets the bindable property, then updates the flags on the layers themselves, so only the
        // chosen item keeps IsActiveLayer true.
        ActiveLayer = selectedItem;
        SetActiveLayer(selectedItem);
    }

    private void MoveLayerDown_Click(object sender, RoutedEventArgs e)
    {
        Button button = sender as Button;
        if (button == null) return;

        EditorPageLayer listItem = button.DataContext as EditorPageLayer;
        if (listItem == null) return;

        var oldIndex = LayerItems.IndexOf(listItem);
        var newIndex = oldIndex + 1;

        // The last layer has no place below it. Example: with 4 layers, index 3 gives 4, which is
        // out of range, so nothing moves.
        if (newIndex < 0 || newIndex > LayerItems.Count - 1) return;

        LayerItems.Move(oldIndex, newIndex);
    }

    private void MoveLayerUp_Click(object sender, RoutedEventArgs e)
    {
        Button button = sender as Button;
        if (button == null) return;

        EditorPageLayer listItem = button.DataContext as EditorPageLayer;
        if (listItem == null) return;

        var oldIndex = LayerItems.IndexOf(listItem);
        var newIndex = oldIndex - 1;

        // The first layer, at index 0, cannot move up.
        if (newIndex < 0) return;

        LayerItems.Move(oldIndex, newIndex);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Scans items from top to bottom and stops at the first whose band, from its top to its bottom
    /// plus 5, contains the pointer's Y; if none does, it returns -1. Which half is hit and where
    /// the item came from decide the result. Examples: moving index 0 onto item 2's top half gives
    /// 1 and its bottom half gives 2. Moving index 3 onto item 1's top half gives 1 and its bottom
    /// half gives 2. Moving index 2 onto item 1's bottom half gives 2, so nothing moves.
    /// </summary>
    private static int GetCurrentIndex(ListBox listBox, Point mousePosition, int oldIndex)
    {
        int newIndex = -1;

        for (int i = 0; i < listBox.Items.Count; ++i)
        {
            // GetBounds of the current item
            ListBoxItem item = listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
            // Items without a generated container, for example those scrolled out of a
            // virtualizing panel, are skipped.
            if (item == null) continue;

            Rect bounds = VisualTreeHelper.GetDescendantBounds(item);
            Point relativePoint = item.TransformToAncestor(listBox).Transform(new Point(0, 0));
            double top = relativePoint.Y;
            double axis = mousePosition.Y;

            double bottom = top + bounds.Height + 5; // plus 5 = ListBoxItem Margin // if mouse has moved outside the bounds - ignore it
            double center = top + (bounds.Height / 2);

            if (axis < top) continue;
            if (axis > bottom) continue;

            bool movedUp = oldIndex > i;
            // True when i equals the absolute value of oldIndex minus 1; for oldIndex 1 or more,
            // that is the item just above the dragged one.
            bool nearby = Math.Abs(oldIndex - 1) == i;

            if (axis > center)
            {
                if (movedUp && !nearby)
                {
                    newIndex = i + 1;
                    break;
                }
                else
                {
                    if (movedUp)
                    {
                        newIndex = oldIndex;
                        break;
                    }
                    newIndex = i;
                }
                break;
            }

            // Top half: a layer coming from below takes position i, and one coming from above
            // takes i - 1.
            if (oldIndex > i) newIndex = i;
            else newIndex = i - 1;

            break;
        }

        return newIndex;
    }

    private void SetActiveLayer(EditorPageLayer activeLayer)
    {
        if (activeLayer == null) return;

        if (LayerItems == null || !(LayerItems.Count > 0)) return;

        // Every layer other than the chosen one is cleared, so a previously active layer loses its
        // flag.
        foreach (var lisItem in LayerItems)
        {
            lisItem.IsActiveLayer = lisItem == activeLayer;
        }
    }

    /// <summary>
    /// Walks up the visual tree from the hit element until it finds a ListBoxItem. It returns null
    /// after passing the root, for example for a click on empty list space.
    /// </summary>
    private static ListBoxItem GetListBoxItem(object originalSource)
    {
        DependencyObject depObj = originalSource as DependencyObject;
        while (depObj != null)
        {
            if (depObj is ListBoxItem) break;
            depObj = VisualTreeHelper.GetParent(depObj);
        }

        ListBoxItem lbItem = depObj as ListBoxItem;
        if (lbItem == null) return null;

        return lbItem;
    }

    /// <summary>
    /// Looks up DragPreviewTemplate in the resources; a resource of another type leaves the field
    /// null, and drags then show no preview.
    /// </summary>
    private void TrySetDataTemplate()
    {
        try
        {
            var templateRes = FindResource("DragPreviewTemplate");
            DataTemplate template = templateRes as DataTemplate;
            if (template == null) return;

            _DragAdornerTemplate = template;
        }
        finally
        {
        }
    }

    private void ElementsListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        ListBox listBox = sender as ListBox;

        WorkspaceItemInfo selectedItem = default;
        if (listBox != null)
        {
            selectedItem = listBox.SelectedItem as WorkspaceItemInfo;
            if (selectedItem == null)
            {
                return;
            }
        }
        else
        {
            return;
        }

        // CanExecute is checked with the same element first, so a command that refuses it is not
        // run.
        if (!HighlightSingleElementCommand.CanExecute(selectedItem)) return;

        HighlightSingleElementCommand.Execute(selectedItem);
    }

    #endregion

    /// <summary>
    /// Parses the chosen item's text with a comma or dot decimal; text that does not parse leaves the
    /// opacity unchanged. This also fires when the Loaded handler selects the matching item,
    /// writing the same value back.
    /// </summary>
    private void OpacityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var comboBox = sender as ComboBox;
        if (comboBox == null) return;

        var layer = comboBox.DataContext as EditorPageLayer;
        if (layer == null) return;

        var selectedItem = comboBox.SelectedItem as ComboBoxItem;
        if (selectedItem == null) return;

        var content = selectedItem.Content as string;
        if (content == null) return;

        double value = 1.0;
        if (!double.TryParse(content.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return;

        layer.Opacity = value;
    }

    private void OpacityComboBox_Loaded(object sender, RoutedEventArgs e)
    {
        var comboBox = sender as ComboBox;
        if (comboBox == null) return;

        var layer = comboBox.DataContext as EditorPageLayer;
        if (layer == null) return;

        double opacity = layer.Opacity;
        // Example: opacity 0.5 becomes 0.50 and then 0,50. That text must equal an item's content
        // exactly for the item to be selected; if no item matches, the selection stays as it was.
        string opacityText = opacity.ToString("0.00", CultureInfo.InvariantCulture).Replace('.',',');

        var items = comboBox.Items;
        foreach (var item in items)
        {
            var cbItem = item as ComboBoxItem;
            if (cbItem == null)
            {
                continue;
            }

            // Content is compared as an object, so only string content equal to the text matches.
            if (cbItem.Content.Equals(opacityText) == false)
            {
                continue;
            }

            comboBox.SelectedItem = item;
        }
    }
}

/// <summary>
/// Floating copy of the dragged layer: one ContentPresenter rendered through the given template at
/// 0.9 opacity and drawn at the offset set by UpdatePosition, relative to the adorned ListBox.
/// </summary>
public class DragAdorner : Adorner
{
    public DragAdorner(UIElement adornedElement, object data, DataTemplate dataTemplate) : base(adornedElement)
    {
        ContentPresenter c = new()
        {
            Content = data,
            ContentTemplate = dataTemplate,
        };

        c.Opacity = 0.9;
        _ContentPresenter = c;

        // Registering the presenter as a visual child, together with VisualChildrenCount and
        // GetVisualChild, is what makes it render and take part in layout.
        AddVisualChild(_ContentPresenter);
    }

    protected override int VisualChildrenCount => 1;

    protected override Visual GetVisualChild(int index) => _ContentPresenter;

    protected override Size MeasureOverride(Size constraint)
    {
        _ContentPresenter.Measure(constraint);
        return _ContentPresenter.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // Arranging at the stored offset moves the content without measuring it again.
        _ContentPresenter.Arrange(new Rect(new Point(_PositionLeft, _PositionTop), finalSize));

        return finalSize;
    }

    public void UpdatePosition(double newPositionLeft, double newPositionTop)
    {
        var doubleEquals = modDoubleExtensions.Equals3DigitPrecision(_PositionLeft, newPositionLeft)
            && modDoubleExtensions.Equals3DigitPrecision(_PositionTop, newPositionTop);

        // When the position has not changed, no new arrange pass is requested while the pointer
        // rests.
        if (doubleEquals) return;

        _PositionLeft = newPositionLeft;
        _PositionTop = newPositionTop;

        InvalidateArrange();
    }

    private readonly ContentPresenter _ContentPresenter;
    private double _PositionLeft;
    private double _PositionTop;
}

/// <summary>
/// Dashed horizontal line that marks where the dragged layer will land; with IsHitTestVisible off,
/// drag events pass through to the ListBox beneath it.
/// </summary>
public class DropPreviewAdorner : Adorner
{
    public DropPreviewAdorner(UIElement adornedElement) : base(adornedElement)
    {
        var barsBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#78d7c3"));

        _Pen = new Pen(barsBrush, 2)
        {
            DashStyle = DashStyles.Dash
        };
        
        IsHitTestVisible = false;
    }

    public void UpdatePosition(double left, double top, double width)
    {
        _PositionLeft = left;
        _PositionTop = top;
        _PenDrawWidth = width;

        // Requests a new OnRender so the line is drawn at its new place.
        InvalidateVisual();
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);
        var start = new Point(_PositionLeft, _PositionTop);
        // The line runs width units to the right of the left position, all at one height.
        var end = new Point(_PositionLeft + _PenDrawWidth, _PositionTop);

        drawingContext.DrawLine(_Pen, start, end);
    }

    private readonly Pen _Pen;
    private double _PositionLeft;
    private double _PositionTop;
    private double _PenDrawWidth;
}
