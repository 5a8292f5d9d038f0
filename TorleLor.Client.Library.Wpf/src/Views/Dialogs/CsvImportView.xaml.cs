/*
 * Auto-scrolls the CSV import dialog to its preview and result sections as they appear. While
 * loaded, the view listens to PropertyChanged on its CsvImportViewModel. When
 * PreviewHasBeenCreated or ShowResult turns true, it finds that section's position inside the
 * HandyControl scroll viewer and animates scrolling to it. Unloading removes the listener, and a
 * click handler jumps back to the top.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using HandyControl.Controls;
using TorleLor.Client.Library.ViewModels.Dialogs;

namespace TorleLor.Client.Library.Views.Dialogs;

/// <summary>
///     Interaction logic for CsvImportView.xaml
/// </summary>
public partial class CsvImportView : UserControl
{
    public CsvImportView()
    {
        InitializeComponent();

        this.Loaded += CsvImportView_Loaded;
        this.Unloaded += CsvImportView_Unloaded;
    }

    private void CsvImportView_Loaded ( object sender, RoutedEventArgs e )
    {
        // Without a CsvImportViewModel as data context, no listener is attached and the view never
        // auto-scrolls.
        if ( this.DataContext is not CsvImportViewModel vm ) return;

        vm.PropertyChanged += this.ViewModel_PropertyChanged;
    }

    private void CsvImportView_Unloaded ( object sender, RoutedEventArgs e )
    {
        if ( this.DataContext is not CsvImportViewModel vm ) return;

        vm.PropertyChanged -= this.ViewModel_PropertyChanged;
    }

    private void ViewModel_PropertyChanged ( object? sender, PropertyChangedEventArgs e )
    {
        if ( this.DataContext is not CsvImportViewModel viewModel ) return;

        var propertyName = e.PropertyName;

        if ( string.IsNullOrWhiteSpace ( propertyName ) ) return;

        // Each flag scrolls only when it becomes true, so a notification that clears it is
        // ignored.
        if ( propertyName.Equals ( "PreviewHasBeenCreated" ) && viewModel.PreviewHasBeenCreated )
        {
            this.ScrollToVisual ( this.PreviewGrid );
        }

        if ( propertyName.Equals ( "ShowResult" ) && viewModel.ShowResult )
        {
            this.ScrollToVisual ( this.ResultGrid );
        }
    }

    private void ScrollToVisual ( Visual scrollViewerChild )
    {
        // ReSharper disable once LocalVariableHidesMember
        var scrollViewer = this.ControlScrollViewer;

        // Get the relative position of the TextBlock within the first child of the ScrollViewer
        var relativePosition = scrollViewerChild
        .TransformToVisual ( scrollViewer )
        .Transform ( new Point ( 0, 0 ) );

        // Calculate the scroll offset based on the relative position
        var currentScrollOffsetY = scrollViewer.ContentVerticalOffset;
        // The element's Y offset from the viewer's top is added to the current offset. At offset
        // 300 with the preview 120 below the top, the target is 420. An element above the top
        // gives a negative Y and scrolls up.
        var additionalOffset = relativePosition.Y;
        var targetScrollOffsetY = currentScrollOffsetY + additionalOffset;

        // ScrollViewer smooth scroll from current to target offset

        PanToScrollContent ( scrollViewer, currentScrollOffsetY, targetScrollOffsetY );
    }

    private static void PanToScrollContent ( HandyControl.Controls.ScrollViewer scrollViewer, double sourceOffset, double targetOffset )
    {
        // HandyControl animates the move, with 500 passed as the duration.
        scrollViewer.ScrollToVerticalOffsetWithAnimation ( targetOffset, 500d );

        Trace.TraceInformation ( $"Automatically scrolled to {targetOffset} from {sourceOffset}" );
    }

    private void ScrollToTopClickHandler ( object sender, RoutedEventArgs e )
    {
        this.ControlScrollViewer.ScrollToHome();
    }
}
