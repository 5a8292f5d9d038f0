/*
 * Holds a data source choice as the Guid text of a cached data source and keeps a readable
 * DataSourceName beside it. Whenever Value changes, OnPropertyChanged looks that Guid up in the
 * cache service to refresh the name. The SelectValueFromDialogue command, when DialogueSelection
 * is "DataSource", lists the cached sources in a selection dialog sent through the communication
 * service and stores the chosen ID through TrySetValue. Both services are set only by the
 * two-argument constructor. Without them, the name lookup is skipped and the dialog path throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TorleLor.Client.Library.Utility;
using TorleLor.Client.Library.Interfaces.Services;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using SiMon_Common.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace TorleLor.Client.Library.Models
{
    /// <summary>
    /// Encapsulates a data source that is available 
    /// </summary>
    public partial class DataSourceConfigurationParameter : ConfigurationParameter<string>
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, so each use checks it first.
        /// </summary>
        private readonly IClientCommunicationService _CommunicationService;
        private readonly ISimulationResourceCacheService _CacheService;

        [ObservableProperty]
        private bool _ShowSpecialSelectionDialogueOption = false;
        [ObservableProperty]
        private string _DialogueSelection = string.Empty;
        [ObservableProperty]
        private string _DataSourceName = string.Empty;

        #region CONSTRUCTORS
        /// <summary>
        /// Parameterless constructor, this will not initiate services
        /// </summary>
        public DataSourceConfigurationParameter() : base(false) { }

        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="communicationService"></param>
        /// <param name="cache"></param>
        public DataSourceConfigurationParameter(IClientCommunicationService communicationService, ISimulationResourceCacheService cache) : base(false)
        {
            _CommunicationService = communicationService;
            _CacheService = cache;
        }
        #endregion CONSTRUCTORS

        #region PROPERTY CHANGED OVERRIDE

        /// <summary>
        /// Called whenever any property changes
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only Value changes go further. This also stops the DataSourceName assignments below
            // from re-entering the lookup when they raise their own notification.
            if (string.IsNullOrWhiteSpace(e.PropertyName) || !e.PropertyName.Equals(nameof(Value)))
            {
                return;
            }

            // Retrieve the data source name for display purposes
            if (string.IsNullOrWhiteSpace(Value))
            {
                // A blank Value shows this prompt instead of a name.
                DataSourceName = "Select a data source";
                return;
            }

            string dataSourcevalue = Value;
            // Text that is not a Guid, such as "abc", returns here and leaves DataSourceName
            // holding its previous text.
            if (!Guid.TryParse(dataSourcevalue, out Guid dataSourceId))
            {
                return;
            }

            // With no cache service, the name cannot be resolved, so it is left unchanged.
            if (_CacheService == null)
            {
                return;
            }

            // An unknown Guid also leaves the previous name in place.
            if (!_CacheService.DataSources.TryGetValue(dataSourceId, out DataSource? source))
            {
                return;
            }

            DataSourceName = string.IsNullOrWhiteSpace(source.DisplayName) ? "No display name" : source.DisplayName;
        }

        #endregion PROPERTY CHANGED OVERRIDE


        #region COMMANDS

        #region SELECT VALUE FROM DIALOGUE


        /// <summary>
        /// The toolkit generates a SelectValueFromDialogueCommand property that runs this method.
        /// </summary>
        [RelayCommand]
        /// <summary>
        /// Attempt to select a value from dialogue
        /// </summary>
        /// <returns></returns>
        public async Task SelectValueFromDialogue()
        {
            
            if (string.IsNullOrWhiteSpace(DialogueSelection))
            {
                return;
            }
            object? selectedvalue = null;
            // Only "DataSource" is handled. Any other selection keeps selectedvalue null, so Value
            // is not touched.
            switch (DialogueSelection)
            {
                case "DataSource":
                    // This is for the purpose of data source selection, so let the user pick from the cached data sources
                    selectedvalue = await GetDataSourceFromDialogue();
                    break;
                default:
                    break;
            }

            // An empty string means there were no cached sources or nothing was chosen. Either
            // way, the current Value is kept.
            if (selectedvalue == null || (selectedvalue is string stringValue && string.IsNullOrWhiteSpace(stringValue)))
            {
                return;
            }
            // If this changes Value, OnPropertyChanged above refreshes DataSourceName from the
            // cache.
            TrySetValue(selectedvalue);
        }

        private async Task<string> GetDataSourceFromDialogue()
        {
            ISimulationResourceCacheService? cacheService = _CacheService;
            IClientCommunicationService? communicationService = _CommunicationService;

            // Unlike the quiet return in OnPropertyChanged, this path throws when the services
            // were never supplied.
            if (cacheService == null || communicationService == null)
            {
                throw new InvalidOperationException("Service instances were not set");
            }

            // With an empty cache, no dialog is shown and the empty result makes the command do
            // nothing.
            if (cacheService.DataSources == null || cacheService.DataSources.Count <= 0)
            {
                return string.Empty;
            }

            var availableDataSources = cacheService.DataSources;

            var genericSelectionOptions = new ObservableCollection<GenericDialogSelectable>();

            // Each cached entry becomes one selectable row whose ID is the dictionary key.
            foreach (var item in availableDataSources)
            {
                Guid itemID = item.Key;
                var actualItem = item.Value;

                var name = actualItem.DisplayName;
                var toDate = actualItem.ToDate;
                var fromDate = actualItem.FromDate;
                var itemCount = actualItem.DataItemCount;

                var genericSelection = new GenericDialogSelectable()
                {
                    ID = itemID,
                    Name = name,
                    DateTo = toDate,
                    DateFrom = fromDate,
                    ItemCount = itemCount
                };

                genericSelectionOptions.Add(genericSelection);
            }

            var result = await communicationService.Dialogs.SendGenericSelectionRequest(genericSelectionOptions, null, false, "Please select the data source you wish to use", "Data source selection");

            // A null or empty result yields an empty string, which the command treats as no
            // selection.
            if (result == null || result.Count <= 0)
            {
                return string.Empty;
            }

            // Only the first returned item is used, even if several come back.
            var selectedItem = result[0];
            string selectedId = selectedItem.ID.ToString();

            if (string.IsNullOrWhiteSpace(selectedId))
            {
                return string.Empty;
            }

            return selectedId;
        }

        #endregion SELECT VALUE FROM DIALOGUE
        #endregion COMMANDS
    }

}
