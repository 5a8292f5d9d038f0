/*
 * Observable state for one simulation run: its runner, simulation and group ids, status, message,
 * timing and progress, for a UI to bind to. Generated properties raise change notifications when
 * set. Derived members such as sort order, progress and end time are computed from them on each
 * read. Update copies the changing fields from another entry and then raises notifications for the
 * derived members, because setting Status or the time fields does not notify them on its own.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Models;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.Models
{
    public partial class SimulationStatusEntry : ObservableObject
    {
        [ObservableProperty]
        private Guid _RunnerId;
        [ObservableProperty]
        private Guid _SimulationId;
        [ObservableProperty]
        private Guid _GroupId;
        [ObservableProperty]
        private string _Message = string.Empty;
        [ObservableProperty]
        private SimulationStatus _Status;
        [ObservableProperty]
        private string _ConfigurationName = string.Empty;
        [ObservableProperty]
        private TimeFrame? _SimulationTimeframe;
        [ObservableProperty]
        private DateTime? _SimulationStartTime;
        [ObservableProperty, NotifyPropertyChangedFor(nameof(HasSimulationInfo))]
        private SimulationInfo? _SimulationInfo;
        [ObservableProperty]
        private TimeSpan? _Runtime;
        [ObservableProperty]
        private DateTime? _CurrentSimulationTime;
        public int DisplayOrder
        {
            get
            {
                // Sort key: started entries first, then not started, finished, cancelled, and any
                // other status last.
                return Status switch
                {
                    SimulationStatus.Started => 1,
                    SimulationStatus.NotStarted => 2,
                    SimulationStatus.Finished => 3,
                    SimulationStatus.Cancelled => 4,
                    _ => 5,
                };
            }
        }
        public double CurrentSimulationProgress
        {
            get
            {
                if (Status == SimulationStatus.NotStarted) return 0;
                if (HasStopped) return 1;
                // Without a timeframe there is nothing to measure against, so 0 is reported; a
                // null timeframe also fails this pattern.
                if (SimulationTimeframe is not var (from, to)) return 0;

                long valueTicks = from.Ticks;
                // With no current time reported, the value stays at the start, so the elapsed
                // duration is 0 and the result below is 0.
                if (CurrentSimulationTime is { } value)
                    valueTicks = value.Ticks;

                var fromTicks = from.Ticks;
                var toTicks = to.Ticks;
                // Example: from at 1000 ticks, to at 5000 and current at 2000 give 1000 / 4000 =
                // 0.25; the zero check on the total avoids dividing by an empty timeframe.
                var totalDuration = Math.Abs(toTicks - fromTicks);
                var elapsedDuration = Math.Abs(valueTicks - fromTicks);
                if (totalDuration == 0) return 0;
                if (elapsedDuration == 0) return 0;
                return (double)elapsedDuration / totalDuration;
            }
        }
        public string ShortenedRunnerId => RunnerId.ToString().Substring(0, 8);
        public bool RunningOrAboutToRun => Status is SimulationStatus.Started or SimulationStatus.NotStarted;
        public bool HasStopped => Status is SimulationStatus.Cancelled or SimulationStatus.Finished;
        public bool HasSimulationInfo => SimulationInfo is not null;
        public DateTime SimulationFrom => SimulationTimeframe?.From ?? DateTime.MinValue;
        public DateTime SimulationTo => SimulationTimeframe?.To ?? DateTime.MaxValue;
        /// <summary>
        /// Lifted addition yields null when either the start time or the runtime is null.
        /// </summary>
        public DateTime? SimulationEndTime => HasStopped ? SimulationStartTime + Runtime : null;
        /// <summary>
        /// Identity fields, the timeframe, the configuration name and the simulation info are not
        /// copied.
        /// </summary>
        public void Update(SimulationStatusEntry other)
        {
            Message = other.Message;
            Status = other.Status;
            SimulationStartTime = other.SimulationStartTime;
            Runtime = other.Runtime;
            CurrentSimulationTime = other.CurrentSimulationTime;

            OnPropertyChanged(nameof(HasStopped));
            OnPropertyChanged(nameof(RunningOrAboutToRun));
            OnPropertyChanged(nameof(CurrentSimulationProgress));
            OnPropertyChanged(nameof(SimulationEndTime));
            OnPropertyChanged(nameof(DisplayOrder));
        }
    }
}
