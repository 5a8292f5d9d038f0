/*
 * Round draggable handle for a line segment. Its Thumb's drag events become SegmentMovement events
 * in a fixed order: Started, then one Movement per DragDelta carrying the change as a vector, then
 * Finished. Its context menu raises RemoveRequest. The control does not move itself; listeners act
 * on these events. Width and Height both bind to Size, so the handle is square and its ellipse
 * fills it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SiMon_CommonControls.WPF.Models;
using TorleLor.Editor.Events.Arguments;


namespace TorleLor.Editor.Controls.Lines
{
    /// <summary>
    /// Interaction logic for EditorSegmentIndicator.xaml
    /// </summary>
    public partial class EditorSegmentIndicator : UserControl
    {
        /// <summary>
        /// The list instance is fixed for the control's lifetime; only its contents can be changed.
        /// </summary>
        public List<System.Windows.Point> SnappingPoints { get; } = new List<System.Windows.Point>();


        public EditorSegmentIndicator()
        {
            InitializeComponent();
        }


        #region "Center"
        /// <summary>
        /// Only this class can change it. SizeProperty's default reads it once when the type is
        /// initialised, so Size starts at 12.
        /// </summary>
        public static double DefaultSize
        { get; private set; } = 12;


        /// <summary>
        /// Shifts a centre coordinate to the top-left of a handle of DefaultSize; for example, 100
        /// becomes 100 - 12 / 2 = 94. It uses DefaultSize, not an instance's Size.
        /// </summary>
        public static double CenterOffsetFunction(double value) => value - (DefaultSize / 2);
        #endregion


        #region "Events"
        public event EventHandler<SegmentMovementEventArgs>? SegmentMovement;
        public event EventHandler? RemoveRequest;
        #endregion


        #region "Handling"
        private void Indicator_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            RaiseSegmentMovement(SegmentMovementType.Finished);
        }

        private void Indicator_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Built from the Thumb's reported horizontal and vertical change, with no snapping
            // applied here.
            var deltaVector = new System.Windows.Vector(e.HorizontalChange, e.VerticalChange);
            RaiseSegmentMovement(SegmentMovementType.Movement, deltaVector);
        }

        private void Indicator_DragStarted(object sender, DragStartedEventArgs e)
        {
            RaiseSegmentMovement(SegmentMovementType.Started);
        }

        private void RemoveIndicator_Click(object sender, RoutedEventArgs e)
        {
            RaiseSegmentRemoveRequest();
        }
        #endregion


        #region "Event Raising"
        /// <summary>
        /// Used for Started and Finished, which carry no movement vector.
        /// </summary>
        private void RaiseSegmentMovement(SegmentMovementType movementType)
        {
            SegmentMovement?.Invoke(this, new SegmentMovementEventArgs(movementType));
        }

        private void RaiseSegmentMovement(SegmentMovementType movementType, System.Windows.Vector movementVector)
        {
            SegmentMovement?.Invoke(this, new SegmentMovementEventArgs(movementType, movementVector));
        }

        private void RaiseSegmentRemoveRequest()
        {
            // Carries EventArgs.Empty; the sender identifies which indicator is to be removed.
            RemoveRequest?.Invoke(this, System.EventArgs.Empty);
        }
        #endregion


        #region "Local Point"
        public DisplayPoint LocalPoint
        {
            get { return (DisplayPoint)GetValue(LocalPointProperty); }
            set { SetValue(LocalPointProperty, value); }
        }


        /// <summary>
        /// Defaults to null until a DisplayPoint is assigned.
        /// </summary>
        public static readonly DependencyProperty LocalPointProperty =
            DependencyProperty.Register("LocalPoint", typeof(DisplayPoint), typeof(EditorSegmentIndicator), new PropertyMetadata(null, LocalPointPropertyChanged));


        private static void LocalPointPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EditorSegmentIndicator editorSegmentIndicatorControl && e.NewValue is DisplayPoint displayPoint)
            {
            }
        }
        #endregion


        #region "Size"
        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }


        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register(nameof(Size), typeof(double), typeof(EditorSegmentIndicator), new PropertyMetadata(DefaultSize, SizePropertyChanged));


        private static void SizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EditorSegmentIndicator editorSegmentIndicatorControl && e.NewValue is double newValue)
            {
            }
        }
        #endregion
    }
}
