/*
 * Holds one finished simulation run's outcome for data binding, with change notifications
 * generated from the underscore-prefixed fields. Several stored values feed computed display
 * properties: RunnerId feeds DisplayRunner, FailureReason feeds FailureText, Started and Finished
 * feed Elapsed, and SimulationInfo feeds HasSimulationInfo and ToolTipText. The
 * NotifyPropertyChangedFor attributes raise change notices for those computed properties when
 * their source changes, so bound views refresh them without extra code.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Extensions;
using System;
using System.Collections.Generic;

namespace TorleLor.Client.Library.Models
{
    public partial class FinishedSimulationResult : ObservableObject
    {
        [ObservableProperty]
        private bool _Success;

        [ObservableProperty]
        private Guid _ResultId;

        [ObservableProperty]
        private Guid _SimulationId;

        [ObservableProperty]
        private Guid _GroupId;

        [ObservableProperty]
        private GeoCoordinate _GeoCoordinate;

        [ObservableProperty]
        private string _ConfigurationName = string.Empty;

        /// <summary>
        /// Changing the runner also re-announces DisplayRunner, which is derived from it.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(DisplayRunner))]
        private Guid _RunnerId;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(FailureText))]
        private string _FailureReason = string.Empty;

        /// <summary>
        /// Elapsed is Finished minus Started, so it is announced from both fields. It is negative
        /// if Finished is earlier than Started.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(Elapsed))]
        private DateTime _Started;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(Elapsed))]
        private DateTime _Finished;

        [ObservableProperty]
        private DateTime _SimulatedTimeFrom;

        [ObservableProperty]
        private DateTime _SimulatedTimeTo;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasSimulationInfo))]
        [NotifyPropertyChangedFor(nameof(ToolTipText))]
        private SimulationInfo _SimulationInfo;

        [ObservableProperty]
        private Dictionary<string, Dictionary<string, double>> _RangeValues = new();

        /// <summary>
        /// A null, empty or whitespace-only reason shows as " - ". Longer reasons are cut to 30
        /// characters by TrimTextIfNecessary.
        /// </summary>
        public string FailureText => string.IsNullOrWhiteSpace(FailureReason) ? " - " : TrimTextIfNecessary(FailureReason);

        /// <summary>
        /// Guid.ToString() gives the 36-character hyphenated form, so this keeps the first eight
        /// hex digits, the part before the first hyphen.
        /// </summary>
        public string DisplayRunner => RunnerId.ToString().Substring(0, 8);

        public string ToolTipText => BuildSimulationDescription();

        public bool HasSimulationInfo => SimulationInfo is not null;

        public TimeSpan Elapsed => Finished - Started;

        private string BuildSimulationDescription()
        {
            var stringBuilder = new System.Text.StringBuilder();

            // The Description line appears only when SimulationInfo is set. The two Id lines are
            // always written.
            if (HasSimulationInfo && SimulationInfo is { } simInfo)
            {
                stringBuilder.AppendPadded("Description:", 16).AppendLine(simInfo.Description);
            }
            stringBuilder.AppendPadded("Simulation Id:", 16).AppendLine(SimulationId.ToString());
            // The last line uses Append instead of AppendLine, so the tooltip has no trailing line
            // break.
            stringBuilder.AppendPadded("Runner Id:", 16).Append(RunnerId.ToString());

            return stringBuilder.ToString();
        }

        /// <summary>
        /// For a 40-character text this returns its first 30 characters followed by " ..". Texts of
        /// 30 characters or fewer come back unchanged.
        /// </summary>
        private static string TrimTextIfNecessary(string text) => text.Length <= 30 ? text : $"{text.AsSpan(0, 30)} ..";
    }
}
