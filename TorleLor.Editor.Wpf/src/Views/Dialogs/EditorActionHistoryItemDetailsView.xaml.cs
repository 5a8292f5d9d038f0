/*
 * Code-behind for a details dialog that scrolls ControlScrollViewer to a section header when a
 * button whose Tag holds that header is clicked, then starts the header's highlight animation. The
 * click handler checks the sender and its Tag. ScrollToHeader measures where the header sits
 * relative to the viewer, and PanToScrollContent scrolls there. Unloading the control clears
 * DetailsContentControl's content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SiMon_CommonControls.WPF.Controls;

namespace TorleLor.Editor.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for EditorActionHistoryItemDetailsView.xaml
    /// </summary>
    public partial class EditorActionHistoryItemDetailsView : UserControl
    {
        public EditorActionHistoryItemDetailsView()
        {
            InitializeComponent();
        }

        #region Private Methods

        private void ScrollToHeaderClickHandler(object sender, RoutedEventArgs e)
        {
            // Cast sender to Button
            if ((sender is not Button button) || (button.Tag is not SimpleHeaderControl header)) return;

            ScrollToHeader(header);
        }

        private void ScrollToHeader(SimpleHeaderControl header)
        {
            var scrollViewer = ControlScrollViewer;

            // Get vertical offset of header
            var transform = header.TransformToVisual(scrollViewer);
            Point position = transform.Transform(new Point(0, 0));

            // Calc target vertival panning positon
            var sourceOffset = scrollViewer.ContentVerticalOffset;
            var offsetY = position.Y;
            // The transformed point is relative to the visible top of the viewer, so the current
            // offset is added to get an absolute target. For example, offset 300 and a header 120
            // below the top give 420. A header above the view has a negative Y and scrolls up.
            var targetOffset = sourceOffset + offsetY;

            // Pan scrollviewer
            PanToScrollContent(scrollViewer, sourceOffset, targetOffset);

            // Start the highlight animation
            header.StartHighlightAnimation();
        }

        private void PanToScrollContent(ScrollViewer scrollViewer, double sourceOffset, double targetOffset)
        {
            // Stock Content Scrolling
            scrollViewer.ScrollToVerticalOffset(targetOffset);
        }


        private void ScrollToTopClickHandler(object sender, RoutedEventArgs e)
        {
            ControlScrollViewer.ScrollToHome();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Dropping the content on unload releases the displayed item from this control.
            DetailsContentControl.Content = null;
            UpdateLayout();
        }

        #endregion Private Methods

        
    }
}
