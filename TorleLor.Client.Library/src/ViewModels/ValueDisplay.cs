/*
 * Observable view-model holding one runner's value, its greater-than and less-than filter flags,
 * and the asset inputs that produced it, plus plain data classes for asset input properties and
 * monitored assets.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class ValueDisplay : ObservableRecipient
    {
        /// <summary>
        /// Identifies the runner the value belongs to.
        /// </summary>
        [ObservableProperty]
        private Guid _RunnerID;
        [ObservableProperty]
        private double _Value;
        /// <summary>
        /// Flags for whether the value is filtered out by a greater-than or a less-than bound.
        /// </summary>
        [ObservableProperty]
        private bool _GreaterThanFiltered;
        [ObservableProperty]
        private bool _LessThanFiltered;

        /// <summary>
        /// One entry for each asset, each with its own list of named input values.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<AssetInputProperties> _Inputs = [];
    }
    public class InputProperty
    {
        public string PropertyName { get; set; } = string.Empty;
        public double Value { get; set; }
    }
    public class AssetInputProperties
    {
        public string ModelDisplayName { get; set; } = string.Empty;
        public string AssetName { get; set; } = string.Empty;
        public List<InputProperty> AssetProperties { get; set; } = [];
    }
    /// <summary>
    /// Names an asset and the properties on it that are monitored.
    /// </summary>
    public class MonitoredAsset
    {
        public string DisplayName { get; set; } = string.Empty;
        public string AssetName { get; set; } = string.Empty;
        public List<MonitoredAssetProperty> AssetProperties { get; set; } = [];
    }
    public class MonitoredAssetProperty
    {
        public string PropertyName { get; set; } = string.Empty;
        public string AssetName { get; set; } = string.Empty;
    }
}
