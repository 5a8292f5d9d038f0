/*
 * Shows one clsDataKonfig as a workspace node with one input and one output connector. The
 * connectors are built either at once or on the first Loaded event. Their mouse events are raised
 * again as item-level events with this item as sender, and the context menu raises
 * ChangeDatakonfig or InspectDatakonfigChanges carrying the used variable. Highlighting arrives as
 * HighlightPageItemsMessage on the shared messenger, registered during initialisation and
 * unregistered on Unloaded. Hover and click broadcast ChangeDatakonfigStatusMessage keyed by
 * ListName, and Receive applies these from sibling items. UsedDataKonfig and IsReadOnly must be
 * set before InitialiseItem runs, because it reads both.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace TorleLor.Editor.Controls.Workspace
{
    [DebuggerDisplay("DK Item {DisplayName}")]
    public partial class DataKonfigItem : EditorWorkspaceItem, IDataKonfigEditorItem, IIOElementContainer
    {
        /// <summary>
        /// Dependency property behind UsedDataKonfig, registered without metadata, so it reads null
        /// until a constructor assigns it.
        /// </summary>
        public static readonly DependencyProperty UsedDataKonfigProperty = DependencyProperty.Register(nameof(UsedDataKonfig), typeof(clsDataKonfig), typeof(DataKonfigItem));
        [ObservableProperty]
        private Guid _ModelId;
        [ObservableProperty]
        private DataKonfigIOElement _InputItem;
        [ObservableProperty]
        private DataKonfigIOElement _OutputItem;
        [ObservableProperty]
        private string _DisplayName;
        [ObservableProperty]
        private bool _IsReadOnly;
        [ObservableProperty]
        private bool _IsBoolDatakonfig;
        [ObservableProperty]
        private bool _IsInputAlreadyInUse = false;
        /// <summary>
        /// Only the restoring constructor sets this; while it is null the highlight handler returns
        /// early, so the item is never highlighted.
        /// </summary>
        [ObservableProperty]
        private DataKonfigItemData _Data;

        public event IOElementSelectedEventHandler? IOElementSelected;

        public event IOElementMouseEnterEventHandler? IOElementMouseEnter;

        public event IOElementMouseLeaveEventHandler? IOElementMouseLeave;

        public event DatakonfigChangeHandler? ChangeDatakonfig;

        public event InspectDatakonfigChangesHandler? InspectDatakonfigChanges;

        public string ItemDescription => $"Variable ({UsedDataKonfig.sName})";

        /// <summary>
        /// With initialiseAfterLoaded true, connector creation and messenger registration wait for
        /// the first Loaded event; with false they happen here, as CreateNewInstance requests.
        /// </summary>
        public DataKonfigItem(Guid modelID,
                              clsDataKonfig dataKonfig,
                              IMessenger messenger,
                              bool initialiseAfterLoaded = true,
                              bool dkIsReadOnly = false) : base(messenger)
        {
            InitializeComponent();

            ModelId = modelID;
            UsedDataKonfig = dataKonfig;
            IsReadOnly = dkIsReadOnly;
            // True only for the _Bool value type; every other type leaves it false.
            IsBoolDatakonfig = dataKonfig.valuetyp == clsDataKonfig.DataKonfigTyp._Bool;

            // Runs before initialisation so the item's brushes already hold these colours when it
            // is first shown.
            TryOverwriteDefaultDKColors();

            if (initialiseAfterLoaded)
                Loaded += DataKonfigItem_Loaded_CreateIOs;
            else
            {
                InitialiseItem();
            }

        }

        /// <summary>
        /// Rebuilds an item from stored data and always initialises at once, so the stored
        /// connector IDs can be applied right away. Throws ArgumentException when itemData has no
        /// DataKonfig.
        /// </summary>
        public DataKonfigItem(DataKonfigItemData itemData,
                              IOItemData inputData,
                              IMessenger messenger,
                              IOItemData outputData) : base(messenger)
        {
            InitializeComponent();
            Data = itemData;
            UsedDataKonfig = itemData.DataKonfig ?? throw new ArgumentException($"{nameof(itemData)} does not have its {nameof(itemData.DataKonfig)} property set.");
            // Read-only is inferred from the stored input connector being hidden, matching how
            // CreateIO hides the input of read-only items.
            IsReadOnly = inputData.IsHidden;
            IsBoolDatakonfig = UsedDataKonfig.valuetyp == clsDataKonfig.DataKonfigTyp._Bool;
            // Set before InitialiseItem so SetBasicDKProperties keeps the stored name instead of
            // replacing it with sName.
            DisplayName = itemData.DisplayName;
            TryOverwriteDefaultDKColors();
            InitialiseItem();

            // Both connectors exist after InitialiseItem, so the stored IDs replace the IDs the
            // new connectors were created with.
            if (InputItem is DataKonfigIOElement DKInput && OutputItem is DataKonfigIOElement DKOutput)
            {
                DKInput.ID = inputData.ID;
                DKOutput.ID = outputData.ID;
            }
        }

        private void DataKonfigItem_Unloaded(object sender, RoutedEventArgs e)
        {
            UnregisterHighlightingMessage();
            Loaded -= DataKonfigItem_Loaded_RegisterAgain;
            Loaded += DataKonfigItem_Loaded_RegisterAgain;
        }

        private void DataKonfigItem_Loaded_RegisterAgain(object sender, RoutedEventArgs e)
        {
            Loaded -= DataKonfigItem_Loaded_RegisterAgain;
            RegisterHighlightingMessage();
        }

        private void DataKonfigItem_Loaded_CreateIOs(object sender, RoutedEventArgs e)
        {
            // Detached first so a later Loaded, for example after the item is re-added to the
            // tree, does not build connectors or register the messenger a second time.
            Loaded -= DataKonfigItem_Loaded_CreateIOs;
            InitialiseItem();
        }

        /// <summary>
        /// Order matters: ListName must be set before any status message is sent, and the
        /// connectors must exist before GetInputs or GetOutputs return them.
        /// </summary>
        private void InitialiseItem()
        {
            SetBasicDKProperties();
            CreateIOs();
            RegisterHighlightingMessage();
            Unloaded += DataKonfigItem_Unloaded;
        }

        private void SetBasicDKProperties()
        {
            if (UsedDataKonfig is not clsDataKonfig DK) return;

            // ListName is the key for status messages, so every item whose variable has the same
            // sName shares hover and selection.
            ListName = DK.sName;

            // An existing DisplayName wins; only an empty one falls back to the variable name.
            if (DisplayName.IsNullOrEmpty()) DisplayName = DK.sName;
        }

        private void TryOverwriteDefaultDKColors()
        {
            // If the converter result is not a SolidColorBrush, the base class defaults stay in
            // place.
            if (new BrushConverter().ConvertFrom("#c0c0ca") is SolidColorBrush _color)
            {
                SelectedStrokeBrush = _color;
                IdleBackgroundBrush = _color;
                CurrentBackgroundBrush = _color;
            }

            if (new BrushConverter().ConvertFrom("#66666666") is SolidColorBrush _colorHover)
            {
                HoverBackgroundBrush = _colorHover;
                HoverStrokeBrush = _colorHover;
            }
        }

        protected void HighlightPageItemsMessageHandler(object recipient, HighlightPageItemsMessage message)
        {
            if (Data is not DataKonfigItemData detData) return;

            // Every item receives the message, and items not in the list get SetHighlight(false),
            // so each message replaces the previous highlight set.
            var shouldBeHighlighted = message.ItemsToHighlight.Contains(Data);
            SetHighlight(shouldBeHighlighted);

            if(shouldBeHighlighted)
                Trace.TraceInformation($"Datakonfig {DisplayName}/{UsedDataKonfig.sName} should be highlighted");
        }

        private void RegisterHighlightingMessage()
        {
            if (ControlMessenger is not IMessenger messenger) return;

            // Registered with this item as recipient; the matching Unregister below removes
            // exactly this registration.
            messenger.Register<HighlightPageItemsMessage>(this, HighlightPageItemsMessageHandler);
        }

        private void UnregisterHighlightingMessage()
        {
            if (ControlMessenger is not IMessenger messenger) return;

            messenger.Unregister<HighlightPageItemsMessage>(this);
        }

        private void CreateIOs()
        {
            InputItem = CreateIO(IOElementType.Input);
            OutputItem = CreateIO(IOElementType.Output);
        }

        /// <summary>
        /// Copies model ID, variable and read-only flag, but not Data, DisplayName or connector
        /// IDs; the copy builds fresh connectors at once.
        /// </summary>
        public override EditorWorkspaceItem CreateNewInstance()
        {
            return new DataKonfigItem(ModelId, UsedDataKonfig, ControlMessenger, initialiseAfterLoaded: false, IsReadOnly);
        }

        /// <summary>
        /// Each connector forwards its mouse events to this item and knows it as IOParent. Example:
        /// with IsReadOnly true, the input gets IsHidden true and Collapsed, while the output stays
        /// visible.
        /// </summary>
        private DataKonfigIOElement CreateIO(IOElementType IOtype)
        {
            DataKonfigIOElement _IOElement = new DataKonfigIOElement(IOtype);
            _IOElement.IOName = IOtype.ToString();
            _IOElement.IOElementType = IOtype;
            _IOElement.IOElementMouseDown += IOElementMouseDownHandler;
            _IOElement.IOElementMouseEnter += IOElementMouseEnterHandler;
            _IOElement.IOElementMouseLeave += IOElementMouseLeaveHandler;
            _IOElement.IOParent = this;
            _IOElement.IsHidden = IOtype == IOElementType.Input && IsReadOnly;
            _IOElement.Visibility = IOtype == IOElementType.Input && IsReadOnly ? Visibility.Collapsed : Visibility.Visible;
            return _IOElement;
        }



        /// <summary>
        /// The three handlers ignore senders that are not IOElement and pass the element on in
        /// IOElementEventArgs with this item as sender.
        /// </summary>
        private void IOElementMouseDownHandler(object sender, TorleLor.Editor.Events.Arguments.PointerButtonEventArgs e)
        {
            if (sender is not IOElement _IOElement) return;

            OnIOElementSelected(this, _IOElement);
        }

        private void IOElementMouseEnterHandler(object sender, EventArgs e)
        {
            if (sender is not IOElement _IOElement) return;

            OnIOElementMouseEnter(this, _IOElement);
        }

        private void IOElementMouseLeaveHandler(object? sender, EventArgs e)
        {
            if (sender is not IOElement _IOElement) return;

            OnIOElementMouseLeave(this, _IOElement);
        }


        private void OnIOElementSelected(object sender, IOElement element)
        {
            IOElementSelected?.Invoke(this, new IOElementEventArgs(element));
        }

        private void OnIOElementMouseEnter(object sender, IOElement element)
        {
            IOElementMouseEnter?.Invoke(this, new IOElementEventArgs(element));
        }

        private void OnIOElementMouseLeave(object sender, IOElement element)
        {
            IOElementMouseLeave?.Invoke(this, new IOElementEventArgs(element));
        }

        private void RaiseDatakonfigChange()
        {
            ChangeDatakonfig?.Invoke(this, new DatakonfigChangeEventArgs(UsedDataKonfig));
        }

        /// <summary>
        /// Without a timestamp the local DateTime.Now is sent with the value.
        /// </summary>
        private void RaiseDatakonfigChange(object value, DateTime? timestamp = null)
        {
            DateTime dtToPass;
            if (timestamp is not null) dtToPass = timestamp.GetValueOrDefault();
            else dtToPass = DateTime.Now;

            ChangeDatakonfig?.Invoke(this, new DatakonfigChangeEventArgs(UsedDataKonfig, value, dtToPass));
        }

        private void RaiseInspectDatakonfigChanges()
        {
            InspectDatakonfigChanges?.Invoke(this, new InspectDatakonfigChangesEventArgs(UsedDataKonfig));
        }

        private void RaiseChangeDatakonfigStatus(EditorItemStatus status)
        {
            // ListName is null before SetBasicDKProperties has run, so no status is broadcast
            // then.
            if (ListName is null) return;

            ControlMessenger.Send(new ChangeDatakonfigStatusMessage(ListName, status, this));
        }

        public List<IIOElement> GetInputs()
        {
            // Returns an empty list before the connectors exist, otherwise a list with one
            // element.
            return InputItem is null ? new List<IIOElement>() : [InputItem];
        }

        public List<IIOElement> GetOutputs()
        {
            return OutputItem is null ? new List<IIOElement>() : [OutputItem];
        }

        public clsDataKonfig UsedDataKonfig
        {
            get => (clsDataKonfig)GetValue(UsedDataKonfigProperty);
            set => SetValue(UsedDataKonfigProperty, value);
        }

        /// <summary>
        /// Detaches the handlers CreateIO attached; messenger registration is removed separately by
        /// the Unloaded handler.
        /// </summary>
        public void CleanUp()
        {
            List<IIOElement> inputs = GetInputs();
            List<IIOElement> outputs = GetOutputs();

            if (inputs is not null)
            {
                foreach (var item in inputs)
                {
                    item.IOElementMouseDown -= IOElementMouseDownHandler;
                    item.IOElementMouseEnter -= IOElementMouseEnterHandler;
                    item.IOElementMouseLeave -= IOElementMouseLeaveHandler;
                }
            }
            if (outputs is not null)
            {
                foreach (var item in outputs)
                {
                    item.IOElementMouseDown -= IOElementMouseDownHandler;
                    item.IOElementMouseEnter -= IOElementMouseEnterHandler;
                    item.IOElementMouseLeave -= IOElementMouseLeaveHandler;
                }
            }
        }

        protected override void Container_MouseLeave(object sender, MouseEventArgs e)
        {
            base.Container_MouseLeave(sender, e);
            // A selected item keeps its state, so leaving it does not reset sibling items to Idle.
            if (CurrentStatus == EditorItemStatus.Selected) return;
            RaiseChangeDatakonfigStatus(EditorItemStatus.Idle);
        }

        protected override void Container_MouseEnter(object sender, MouseEventArgs e)
        {
            base.Container_MouseEnter(sender, e);
            if (CurrentStatus == EditorItemStatus.Selected) return;
            RaiseChangeDatakonfigStatus(EditorItemStatus.Hovered);
        }

        protected override void Container_MouseDown(object sender, MouseButtonEventArgs e)
        {
            base.Container_MouseDown(sender, e);
            // Sent regardless of selection, so siblings drop their hover state when this item is
            // clicked.
            RaiseChangeDatakonfigStatus(EditorItemStatus.Idle);
        }

        public override bool DoesFilterStringMatch(string filter)
        {
            // A blank filter or "*" matches every item; otherwise sName is searched
            // case-insensitively, so "temp" matches "Tank_Temp".
            if (string.IsNullOrWhiteSpace(filter)) return true;
            if (filter.Equals("*")) return true;
            if (UsedDataKonfig.sName.Contains(filter, StringComparison.InvariantCultureIgnoreCase)) return true;
            return false;
        }

        private void UpdateDKValue_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            RaiseDatakonfigChange();
        }

        private void InspectValueChanges_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            RaiseInspectDatakonfigChanges();
        }

        private void DatakonfigItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                // Marks the right-button press handled so it does not route further up to ancestor
                // elements.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles the <see cref="ChangeDatakonfigStatusMessage"/> message, which is sent from all items created from the same <see cref="clsDataKonfig"/> object 
        /// as this item, so that they can all change their statuses the same way.
        /// </summary>
        /// <param name="message">The received message.</param>
        public void Receive(ChangeDatakonfigStatusMessage message)
        {
            // Example: item A with ListName "X" broadcasts Hover; item B with ListName "X" that is
            // not selected switches to Hover, while A ignores its own message.
            if (ListName != message.DkName || message.Sender == this || CurrentStatus == EditorItemStatus.Selected) return;
            SetStatus(message.Status);
        }
    }
}
