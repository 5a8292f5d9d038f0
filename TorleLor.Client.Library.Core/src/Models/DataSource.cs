/*
 * Holds an observable description of a server data source: its Guid, the date span it covers, its
 * data item count and a display name, each exposed as a toolkit-generated notifying property.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Diagnostics.CodeAnalysis;

namespace TorleLor.Client.Library.Models
{
    /// <summary>
    /// Defines a data source that is available on the server
    /// </summary>
    public partial class DataSource : ObservableObject
    {
        [ObservableProperty]
        private Guid _Id;
        [ObservableProperty]
        private DateTime _FromDate;
        [ObservableProperty]
        private DateTime _ToDate;
        [ObservableProperty]
        private int _DataItemCount;
        /// <summary>
        /// Starts empty rather than null; DataSourceConfigurationParameter shows "No display name"
        /// for a blank value.
        /// </summary>
        [ObservableProperty]
        private string _DisplayName = string.Empty;

    }
}
