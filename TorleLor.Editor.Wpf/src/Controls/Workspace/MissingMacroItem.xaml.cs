using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Events;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation;
using SiMon_Classes;

namespace TorleLor.Editor.Controls.Workspace
{
    [System.Diagnostics.DebuggerDisplay("Missing Macro Item {ItemDescription}")]
    public partial class MissingMacroItem : EditorWorkspaceItem, IIOElementContainer, ICleanUp
    {
        [ObservableProperty]
        private Guid _ModelId = Guid.Empty;

        /// <summary>
        /// Read by ItemDescription for the macro and template names. While it is null, both parts
        /// of the description show "&lt;no name&gt;".
        /// </summary>
        [ObservableProperty]
        private MacroItemData? _Data = null;

        /// <summary>
        /// The generated property raises change notification, so the XAML ContentPresenter in
        /// column 0 shows each newly built grid. UpdateVisuals and ReorderIOs replace it rather
        /// than editing it.
        /// </summary>
        [ObservableProperty]
        private Grid? _InputControl;

        [ObservableProperty]
        private Grid? _OutputControl;

        /// <summary>
        /// Bound to the header thumb text. DoesFilterStringMatch also searches it, ignoring case.
        /// </summary>
        [ObservableProperty]
        private string _DisplayName = "";

        /// <summary>
        /// Bound as the tooltip of the whole block. The constructor sets it to a fixed message.
        /// </summary>
        [ObservableProperty]
        private string _MacroToolTip;

        public event IOElementSelectedEventHandler? IOElementSelected;

        /// <summary>
        /// Both events pass this block as sender and the hovered element inside IOElementEventArgs.
        /// </summary>
        public event IOElementMouseEnterEventHandler? IOElementMouseEnter;
        public event IOElementMouseLeaveEventHandler? IOElementMouseLeave;

        /// <summary>
        /// Each read creates a new RelayCommand, and its CanExecute is always true.
        /// </summary>
        public ICommand ReorderIOsCommand => new RelayCommand(ReorderIOs, () => true);

        /// <summary>
        /// Shown by the DebuggerDisplay attribute. With Data null, this yields "MissingMacroItem
        /// (&lt;no name&gt;) based on &lt;no name&gt;".
        /// </summary>
        public string ItemDescription => $"{nameof(MissingMacroItem)} ({(string.IsNullOrWhiteSpace(Data?.MacroSName) ? "<no name>" : Data.MacroSName)}) based on {(string.IsNullOrWhiteSpace(Data?.MacroTemplateSName) ? "<no name>" : Data.MacroTemplateSName )}";

        /// <summary>
        /// The order of these lists is the display order of the connectors. GetInputs and
        /// GetOutputs hand out these same list instances.
        /// </summary>
        private readonly List<IIOElement> _CurrentInputs = [];
        private readonly List<IIOElement> _CurrentOutputs = [];

        /// <summary>
        /// When a cached list is null, no elements are created for that side. The block then shows
        /// only its name and the minimum of three empty name rows.
        /// </summary>
        public MissingMacroItem(MacroItemData itemData, List<IOItemData>? cachedInputs = null, List<IOItemData>? cachedOutputs = null)
        {
            // InitializeComponent must run before UpdateVisuals, because UpdateIONames writes into
            // IONameGrid, which is created by the XAML.
            this.InitializeComponent();
            this.MacroToolTip = "The macro template for this item is missing";
            this.DisplayName = itemData.DisplayName;
            this.ID = itemData.ID;
            this.Data = itemData;
            this.UpdateVisuals(itemData, cachedInputs, cachedOutputs);
            
        }

        /// <summary>
        /// Returns null rather than building a fresh copy of this block.
        /// </summary>
        public override EditorWorkspaceItem? CreateNewInstance()
        {
            return null;
        }

        /// <summary>
        /// Intentionally copies nothing from the other item.
        /// </summary>
        public override void CopySettings(EditorWorkspaceItem itemToCopyFrom)
        {

        }

        /// <summary>
        /// Sorts both lists by Position, then rebuilds both connector grids and the name column so
        /// they follow the new order.
        /// </summary>
        public override void ReorderIOs()
        {
            this.OrderCollection(_CurrentInputs);
            this.OrderCollection(_CurrentOutputs);

            var inputElements = _CurrentInputs.OfType<IOElement>().ToList();
            var outputElements = _CurrentOutputs.OfType<IOElement>().ToList();

            // Clearing the old grids detaches the elements first. A WPF element can belong to only
            // one parent panel, so adding it to the new grid would otherwise fail.
            this.InputControl?.Children.Clear();
            this.OutputControl?.Children.Clear();

            this.InputControl = CreateIOContainer(inputElements);
            this.OutputControl = CreateIOContainer(outputElements);

            this.UpdateIONames();
        }

        /// <summary>
        /// Rewrites the list in place, sorted by Position. OrderBy is stable, so equal positions
        /// keep their current order. For example, positions 2, 0, 1 become 0, 1, 2.
        /// </summary>
        private void OrderCollection(List<IIOElement> collection)
        {
            // The copy is needed because OrderBy is evaluated lazily. Enumerating the source list
            // after Clear would yield nothing.
            var inputItems = collection.ToList();
            var inputItemsSorted = inputItems.OrderBy(x => x.Position);

            collection.Clear();
            collection.AddRange(inputItemsSorted);
        }

        /// <summary>
        /// Handles inputs, then outputs: creates the elements, replaces the list contents, then
        /// builds the container. The name column is refreshed once at the end.
        /// </summary>
        private void UpdateVisuals(MacroItemData data, List<IOItemData>? cachedInputs = null, List<IOItemData>? cachedOutputs = null)
        {
            var inputIOs = data.Inputs;

            var inputElements = this.CreateIOs(data, inputIOs, IOElementType.Input, cachedInputs);
            foreach (var element in inputElements)
            {
                element.UpdateCurrentBackgroundColor();
            }
            this._CurrentInputs.Clear();
            this._CurrentInputs.AddRange(inputElements);
            this.InputControl = this.CreateIOContainer(inputElements);

            var outputIOs = data.Outputs;

            var outputElements = this.CreateIOs(data, outputIOs, IOElementType.Output, cachedOutputs);
            foreach (var element in outputElements)
            {
                element.UpdateCurrentBackgroundColor();
            }
            this._CurrentOutputs.Clear();
            this._CurrentOutputs.AddRange(outputElements);
            this.OutputControl = CreateIOContainer(outputElements);

            this.UpdateIONames();
        }

        /// <summary>
        /// Walks ioList in the dictionary's enumeration order and keeps only ids that have a cached
        /// entry. The string values are ignored. Elements come out in this order, not by Position,
        /// until ReorderIOs runs. Every created element is marked IsUnusable.
        /// </summary>
        private List<IOElement> CreateIOs(MacroItemData data, Dictionary<Guid, string> ioList, IOElementType ioType, List<IOItemData>? cachedItems = null)
        {
            var elements = new List<IOElement>();

            if (cachedItems is null)
                return elements;

            foreach (var (id, _) in ioList)
            {
                // Takes the first cached entry with a matching ID, so any later duplicates are
                // ignored. The element kind comes from the cached entry's IOElementType.
                var cachedData = cachedItems?.FirstOrDefault(x => x.ID == id);
                if (cachedData is null)
                    continue;

                var element = CreateIOFromCachedData(cachedData);
                if (element is not null)
                {
                    element.IsUnusable = true;
                    elements.Add(element);
                }
            }

            return elements;
        }

        /// <summary>
        /// An unknown IOElementType returns null, and the caller skips it. An empty ID throws
        /// ArgumentException, which propagates out of the constructor.
        /// </summary>
        private IOElement? CreateIOFromCachedData(IOItemData cachedData)
        {
            var ioElement = cachedData.IOElementType switch
            {
                IOElementType.Input => new InputElement(),
                IOElementType.Output => new OutputElement(),
                _ => (IOElement?)null
            };

            if (ioElement is not null)
            {
                var ioID = cachedData.ID;
                var ioName = cachedData.IOName;
                var displayName = cachedData.Header;

                if (ioID == Guid.Empty)
                    throw new ArgumentException("ID was null");

                ioElement.DisplayName = displayName;
                ioElement.ID = ioID;
                ioElement.IOName = ioName;
                ioElement.IODKType = cachedData.IODKType;
                // Sets this block as the element's parent container.
                ioElement.IOParent = this;
                ioElement.IOElementType = cachedData.IOElementType;
                ioElement.IsRequired = cachedData.IsRequired;
                ioElement.IsHidden = cachedData.IsHidden;
                ioElement.IsPlaceholder = cachedData.IsPlaceholder;
                ioElement.Position = cachedData.Position;
                // Hidden elements stay in the lists and still get a grid row. Collapsing them
                // makes that Auto row take no height.
                ioElement.Visibility = cachedData.IsHidden ? Visibility.Collapsed : Visibility.Visible;

                // These subscriptions are removed again in CleanUp.
                ioElement.IOElementMouseDown += this.IOElementMouseDownHandler;
                ioElement.IOElementMouseEnter += this.IOElementMouseEnterHandler;
                ioElement.IOElementMouseLeave += this.IOElementMouseLeaveHandler;

                return ioElement;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Senders that are not IOElement are ignored, and the call is forwarded with this block as
        /// the source.
        /// </summary>
        private void IOElementMouseEnterHandler(object sender, EventArgs e)
        {
            var element = sender as IOElement;
            if (element == null)
                return;

            this.OnIOElementMouseEnter(this, element);
        }

        private void IOElementMouseLeaveHandler(object sender, EventArgs e)
        {
            var element = sender as IOElement;
            if (element == null)
                return;

            this.OnIOElementMouseLeave(this, element);
        }

        /// <summary>
        /// Adds one Auto-height row per element, using the list index as the row. For example,
        /// three elements land in rows 0, 1 and 2. Any exception thrown by Children.Add is caught,
        /// and that row is left empty.
        /// </summary>
        private Grid CreateIOContainer(List<IOElement> items)
        {
            Grid grid = new();

            int containerCount = items.Count;
            if (containerCount > 0)
            {
                for (int row = 0; row < containerCount; row++)
                {
                    var container = items[row];
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    Grid.SetRow(container, row);
                    try
                    {
                        grid.Children.Add(container);
                    }
                    catch (Exception _)
                    {

                    }
                }
            }

            return grid;
        }

        private void IOElementMouseDownHandler(object sender, PointerButtonEventArgs e)
        {
            if (sender is not IOElement ioElement)
                return;
        }

        /// <summary>
        /// Appends the given number of Auto-height rows. A count of zero adds none.
        /// </summary>
        private static void AddGridRows(Grid grid, int rows)
        {
            Enumerable.Range(0, rows)
            .Select(_ => new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) })
            .ToList()
            .ForEach(x => grid.RowDefinitions.Add(x));
        }

        /// <summary>
        /// Rebuilds the centre column of names. Input names go in a top-aligned left grid and
        /// output names in a bottom-aligned right grid, and both grids get the same row count.
        /// </summary>
        private void UpdateIONames()
        {
            IONameGrid.Children.Clear();
            IONameGrid.ColumnDefinitions.Clear();
            IONameGrid.RowDefinitions.Clear();

            IONameGrid.ColumnDefinitions.Add(new ColumnDefinition());
            IONameGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var requiredIORows = GetRequiredIORows();
            // The output count drives the output loop and the offset that pushes output names to
            // the bottom rows.
            var outputRows = _CurrentOutputs.Count;
            // For example, 4 visible inputs and 2 outputs give 4 rows and a correction of 2, so
            // the output names go in rows 2 and 3.
            var outputCorrection = requiredIORows - outputRows;

            var inputContainer = new Grid()
            {
                VerticalAlignment = VerticalAlignment.Top,
            };
            Grid.SetColumn(inputContainer, 0);
            AddGridRows(inputContainer, requiredIORows);

            var outputContainer = new Grid()
            {
                VerticalAlignment = VerticalAlignment.Bottom,
            };
            Grid.SetColumn(outputContainer, 1);
            AddGridRows(outputContainer, requiredIORows);

            IONameGrid.Children.Add(inputContainer);
            IONameGrid.Children.Add(outputContainer);

            TextBlock? textBlock = null;
            int currentRow = 0;

            // currentRow advances only for visible inputs. This differs from the connector grid,
            // where hidden inputs keep their own collapsed row.
            foreach (var input in _CurrentInputs)
            {
                if (input.IsHidden)
                    continue;

                textBlock = new TextBlock()
                {
                    Text = input.GetDisplayName(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5, 0, 5, 0),
                    Visibility = input.IsHidden ? Visibility.Collapsed : Visibility.Visible,
                    ClipToBounds = true
                };
                Grid.SetColumn(textBlock, 0);
                Grid.SetRow(textBlock, currentRow);
                inputContainer.Children.Add(textBlock);

                currentRow++;
            }

            // Every output gets a row, including hidden ones, whose names are collapsed.
            for (int counter = 0; counter < outputRows; counter++)
            {
                var output = _CurrentOutputs[counter];

                textBlock = new TextBlock()
                {
                    Text = output.GetDisplayName(),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5, 0, 5, 0),
                    Visibility = output.IsHidden ? Visibility.Collapsed : Visibility.Visible,
                    ClipToBounds = true
                };
                Grid.SetColumn(textBlock, 1);
                Grid.SetRow(textBlock, outputCorrection + counter);
                outputContainer.Children.Add(textBlock);
            }

            // Forces a synchronous measure and arrange of the rebuilt names.
            IONameGrid.UpdateLayout();
        }

        /// <summary>
        /// Returns the larger of the visible input count and the total output count, but never less
        /// than 3. For example, 1 input and 0 outputs give 3, and 5 visible inputs and 2 outputs
        /// give 5.
        /// </summary>
        private int GetRequiredIORows()
        {
            int inputVisibleCount = this._CurrentInputs.Count(x => !x.IsHidden);
            int maxRowRequirement = this._CurrentOutputs.Count;
            int rowRequirement = inputVisibleCount > maxRowRequirement ? inputVisibleCount : maxRowRequirement;

            // Min size of control
            if (rowRequirement < 3)
                rowRequirement = 3;

            return rowRequirement;
        }

        private void OnIOElementSelected(object sender, IOElement draggingSource)
        {
            IOElementSelected?.Invoke(this, new IOElementEventArgs(draggingSource));
        }

        private void OnIOElementMouseEnter(object sender, IOElement element)
        {
            this.IOElementMouseEnter?.Invoke(this, new IOElementEventArgs(element));
        }

        private void OnIOElementMouseLeave(object sender, IOElement element)
        {
            this.IOElementMouseLeave?.Invoke(this, new IOElementEventArgs(element));
        }

        /// <summary>
        /// Returns the live list, not a copy. Changes made through it also change what this block
        /// displays and filters.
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
        /// Only unsubscribes the element handlers. The lists and grids are left in place. The lists
        /// are never null here, so both loops always run.
        /// </summary>
        public void CleanUp()
        {
            var inputs = this.GetInputs();
            var outputs = this.GetOutputs();

            if (inputs != null)
            {
                foreach (var input in inputs)
                {
                    input.IOElementMouseDown -= this.IOElementMouseDownHandler;
                    input.IOElementMouseEnter -= this.IOElementMouseEnterHandler;
                    input.IOElementMouseLeave -= this.IOElementMouseLeaveHandler;
                }
            }
            if (outputs != null)
            {
                foreach (var output in outputs)
                {
                    output.IOElementMouseDown -= this.IOElementMouseDownHandler;
                    output.IOElementMouseEnter -= this.IOElementMouseEnterHandler;
                    output.IOElementMouseLeave -= this.IOElementMouseLeaveHandler;
                }
            }
        }

        /// <summary>
        /// Empty, whitespace or "*" match everything. DisplayName is matched ignoring case, but
        /// IOName uses the ordinal, case-sensitive string.Contains. For example, "temp" matches the
        /// display name "Temperature" but not an IOName "Temperature".
        /// </summary>
        public override bool DoesFilterStringMatch(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
                return true;

            if (filter.Equals("*"))
                return true;

            if (this.DisplayName?.Contains(filter, StringComparison.InvariantCultureIgnoreCase) ?? false)
                return true;

            foreach (var input in this.GetInputs())
            {
                if (input.IOName?.Contains(filter) ?? false)
                    return true;
            }

            foreach (var output in this.GetOutputs())
            {
                if (output.IOName?.Contains(filter) ?? false)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Marks only right-button presses as handled, which stops them bubbling further up. Other
        /// buttons pass through.
        /// </summary>
        private void MacroItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(e.ChangedButton == MouseButton.Right))
                return;

            e.Handled = true;
        }
    }
}
