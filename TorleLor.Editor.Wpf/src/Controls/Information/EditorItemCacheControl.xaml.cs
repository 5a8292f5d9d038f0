/*
 * Shows the contents of an EditorItemCache as lists of data configuration, macro, IO and
 * connection entries, plus one combined list of the first three. LoadData copies each dictionary's
 * values into a new list and wraps it in a default collection view. It runs on Loaded, whenever
 * the control becomes visible, and on the Reload button, so the views show the cache only as it
 * stood at the last load. Each view property raises PropertyChanged itself so bindings pick up
 * each replacement.
 */
using TorleLor.Shared;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Controls.Information
{
    /// <summary>
    /// Interaction logic for EditorItemCacheControl.xaml
    /// </summary>
    public partial class EditorItemCacheControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backs EditorItemCache. It defaults to null, and its change callback only traces, so
        /// setting a cache does not load data by itself.
        /// </summary>
        public static readonly DependencyProperty EditorCacheProperty =
            DependencyProperty.Register(
                nameof(TorleLor.Editor.Models.EditorItemCache), 
                typeof(TorleLor.Editor.Models.EditorItemCache), 
                typeof(EditorItemCacheControl), 
                new PropertyMetadata(null, EditorCachePropertyChanged));

        public EditorItemCacheControl()
        {
            InitializeComponent();
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        private ICollectionView _DataKonfigData;
        public ICollectionView DataKonfigData { get => _DataKonfigData;
            set => SetProperty(ref _DataKonfigData, value); 
        }

        private ICollectionView _MacroData;
        public ICollectionView MacroData { get => _MacroData; 
            set => SetProperty(ref _MacroData, value); 
        }

        private ICollectionView _IOData;
        public ICollectionView IOData { get => _IOData;
            set => SetProperty(ref _IOData, value);
        }
        
        private ICollectionView _IOConnectionData;
        public ICollectionView IOConnectionData { get => _IOConnectionData;
            set => SetProperty(ref _IOConnectionData, value);
        }
        
        private ICollectionView _AllData;
        public ICollectionView AllData { get => _AllData;
            set => SetProperty(ref _AllData, value); 
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void Reload_Button_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            // With no cache set, nothing is loaded and any earlier views stay in place.
            if (EditorItemCache is not { } cache) return;
            
            // ToList takes a copy, so entries added to the cache later appear only after another
            // load.
            var dataKonfigData = cache.DataKonfigData.Values
                .ToList();

            var macroData = cache.MacroData.Values.ToList();

            var ioData = cache.IOData.Values.ToList();

            // Combines the lists in the order data configuration, macro, IO; with 2, 3 and 1
            // entries AllData holds 6 items, and connection entries are left out.
            var allData = new List<DataItemBase>();
            allData.AddRange(dataKonfigData);
            allData.AddRange(macroData);
            allData.AddRange(ioData);

            // Every load builds new lists, so each view is a new object and SetProperty always
            // raises PropertyChanged.
            DataKonfigData = CollectionViewSource.GetDefaultView(dataKonfigData);
            MacroData = CollectionViewSource.GetDefaultView(macroData);
            IOData = CollectionViewSource.GetDefaultView(ioData);
            AllData = CollectionViewSource.GetDefaultView(allData);
            IOConnectionData = CollectionViewSource.GetDefaultView(cache.ConnectionData.Values.ToList());

            DataKonfigData.Refresh();
        }

        public TorleLor.Editor.Models.EditorItemCache? EditorItemCache {
            get => (EditorItemCache)GetValue(EditorCacheProperty);
            set => SetValue(EditorCacheProperty, value);
        }

        private static void EditorCachePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a newly set cache is traced; clearing it to null does nothing.
            if (d is EditorItemCacheControl control && e.NewValue is EditorItemCache cache)
            {
                Trace.TraceInformation("EditorItemCache was set");
            }
        }

        /// <summary>
        /// Returns without notifying when the value is equal. Exceptions thrown from the assignment
        /// or from PropertyChanged handlers are written to debug output and swallowed.
        /// </summary>
        protected void SetProperty<T>(
            ref T property, 
            T value, 
            [CallerMemberName] string propertyName = "")
        {
            try
            {
                if (Equals(property, value)) return;

                property = value;
                OnPropertyChanged(propertyName);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string property = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        private void Control_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible reloads; hiding the control leaves its views untouched.
            if (e.NewValue is bool visible && visible)
                LoadData();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The preview event is copied into a plain MouseWheel event raised on the ScrollViewer
            // itself. Marking the original handled stops the inner controls from consuming the
            // wheel, so the outer ScrollViewer scrolls.
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = e.Source;
            var scrollViewer = (ScrollViewer)sender;
            scrollViewer.RaiseEvent(e2);
            e.Handled = true;
        }
    }
}
