/*
 * Gates feedback behind a countdown to the view model's FeedbackUnavailableUntilDate, using local
 * time. On first load, feedback is enabled at once if that time has passed. Otherwise a one-second
 * DispatcherTimer starts, and clicking submit starts one too. Each tick shows the remaining time
 * in TimerText. At zero it stops, sets IsFeedbackAllowed and releases the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TorleLor.Client.Library.ViewModels;
using System.Windows.Threading;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for FeedbackView.xaml
    /// </summary>
    public partial class FeedbackView : UserControl
    {
        /// <summary>
        /// Null whenever no countdown is running.
        /// </summary>
        private DispatcherTimer? _TimeoutTimer;

        #region Constructor

        public FeedbackView()
        {
            InitializeComponent();
            Loaded += FeedbackView_Loaded;
        }

        private void FeedbackView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so the check runs only on the first load, even if the view is
            // loaded again.
            Loaded -= FeedbackView_Loaded;

            if (DataContext is not FeedbackViewModel vm)
                return;

            if ((vm.FeedbackUnavailableUntilDate - System.DateTime.Now).TotalSeconds <= 0)
            {
                vm.IsFeedbackAllowed = true;
            }
            else
                StartTimeoutTimer();
        }

        private void StartTimeoutTimer()
        {
            // Stops any earlier timer and detaches its handler so it no longer updates this view.
            if (_TimeoutTimer != null)
            {
                _TimeoutTimer.Stop();
                _TimeoutTimer.Tick -= TimeoutTimer_Tick;
            }

            _TimeoutTimer = new DispatcherTimer();
            _TimeoutTimer.Tick += TimeoutTimer_Tick;
            _TimeoutTimer.Interval = TimeSpan.FromSeconds(1);
            _TimeoutTimer.Start();
        }

        private void Submit_ButtonClick(object sender, RoutedEventArgs e)
        {
           StartTimeoutTimer();
        }

        private void TimeoutTimer_Tick(object? sender, EventArgs e)
        {
            if (DataContext is not FeedbackViewModel vm)
                return;

            // Ticks arriving after the timer has been released do nothing.
            if (_TimeoutTimer == null)
                return;

            DateTime now = DateTime.Now;
            DateTime unavailableUntil = vm.FeedbackUnavailableUntilDate;
            TimeSpan remaining = unavailableUntil - now;

            // Zero or negative time left means the wait is over.
            if (remaining.TotalSeconds <= 0)
            {
                _TimeoutTimer.Stop();
                vm.IsFeedbackAllowed = true;
                TimerText.Text = "";

                _TimeoutTimer.Tick -= TimeoutTimer_Tick;
                _TimeoutTimer = null;
            }
            else
            {
                // Shows only the minutes and seconds parts, so 1 h 2 min 5 s displays as 02:05.
                TimerText.Text = $"Time remaining: {remaining.Minutes:D2}:{remaining.Seconds:D2}";
            }
        }

        #endregion Constructor
    }
}
