/*
 * Code-behind for the model configuration sections. It can scroll ControlScrollViewer so that a
 * given SimpleHeaderControl sits at the top of the viewport, then start that header's highlight
 * animation. A separate click handler returns the list to its start.
 */
using System.Windows;
using System.Windows.Controls;

using SiMon_CommonControls.WPF.Controls;
using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for ModelConfigurationsView.xaml
    /// </summary>
    public partial class ModelConfigurationsView : UserControl
    {
        #region Constructor

        public ModelConfigurationsView()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Helper Methods

        private void ScrollToHeader(SimpleHeaderControl header)
        {
            var scrollViewer = ControlScrollViewer;

            // Compute the target vertical offset
            var transform = header.TransformToVisual(scrollViewer);
            // Maps the header's top-left corner into viewport coordinates, which gives its
            // distance from the top of the visible area.
            var relativePoint = transform.Transform(new Point(0, 0));
            var currentOffset = scrollViewer.ContentVerticalOffset;
            // With the current offset at 300 and the header 120 below the viewport top, the target
            // is 420. A header above the viewport has a negative Y and scrolls up.
            var targetOffset = currentOffset + relativePoint.Y;

            // Scroll to the target offset
            PanToScrollContent(scrollViewer, currentOffset, targetOffset);
            // The highlight starts right after the scroll request, so both happen together.
            header.StartHighlightAnimation();
        }

        /// <summary>
        /// Jumps straight to targetOffset with no animation.
        /// </summary>
        private void PanToScrollContent(ScrollViewer scrollViewer, double sourceOffset, double targetOffset)
        {
            scrollViewer.ScrollToVerticalOffset(targetOffset);
        }

        private void ScrollToTopClickHandler(object sender, RoutedEventArgs e)
        {
            // Scrolls back to the start of the content.
            ControlScrollViewer.ScrollToHome();
        }


        #endregion Helper Methods
    }
}
