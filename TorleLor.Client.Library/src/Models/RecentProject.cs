/*
 * A recently opened project, stored as a SQLite row keyed by Id and indexed by simulation and
 * configuration identifier. The two name properties are excluded from storage and hold
 * display-only values.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SQLite;
using System;

namespace TorleLor.Client.Library.Models
{
    public partial class RecentProject : ObservableObject
    {
        /// <summary>
        /// Each new instance gets a fresh Id and the current UTC time. Both values are overwritten
        /// when a row is read back.
        /// </summary>
        public RecentProject()
        {
            Id = Guid.NewGuid();
            LastUpdate = DateTime.UtcNow;
        }

        [PrimaryKey]
        public Guid Id { get; set; }

        [Indexed]
        public Guid SimulationId { get; set; }

        [ObservableProperty]
        private DateTime _LastUpdate;

        [Indexed]
        public string ConfigurationIdentifier { get; set; } = string.Empty;

        /// <summary>
        /// Ignore keeps this out of the SQLite table, so a loaded row has it empty until something
        /// sets it.
        /// </summary>
        [ObservableProperty]
        [property: Ignore]
        private string _SimulationName = string.Empty;

        [ObservableProperty]
        [property: Ignore]
        private string _ConfigurationName = string.Empty;
    }
}
