/*
 * Code-behind for the model configuration dialog that jumps ControlScrollViewer to a section
 * header when a button whose Tag holds that header is clicked, then highlights the header. A
 * second button scrolls back to the top. The header's position relative to the viewer is added to
 * the current offset, and PanToScrollContent scrolls to the resulting value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SiMon_CommonControls.WPF.Controls;

namespace TorleLor.Editor.Views.Dialogs
{
    public partial class ModelConfigurationView : UserControl
    {
        public ModelConfigurationView()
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
            // Point (0,0) is the header's top-left corner, so Y is how far that corner lies below
            // the top of the viewport.
            Point position = transform.Transform(new Point(0, 0));

            // Calc target vertival panning positon
            var sourceOffset = scrollViewer.ContentVerticalOffset;
            var offsetY = position.Y;
            // With offset 50 and header Y 200 the target is 250. A header already at the top gives
            // Y 0 and leaves the offset unchanged.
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

        #endregion Private Methods
    }
}
