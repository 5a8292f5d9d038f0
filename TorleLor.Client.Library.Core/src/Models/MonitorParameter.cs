/*
 * Exposes a set of monitoring switches as a parameter and marks it changed whenever any switch
 * raises PropertyChanged. Apply calls can suppress that marking while they copy settings from
 * elsewhere. Two commands turn all three switches on or off together.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Shared.Enums;
namespace TorleLor.Client.Library.Models
{
    public partial class MonitorParameter : PropertyParameter
    {
        /// <summary>
        /// When true, Settings changes do not set ValueHasChanged.
        /// </summary>
        private bool _IgnorePropertyChanges = false;

        public MonitorParameter()
        {
            Settings = new MonitorSettings();
            Settings.PropertyChanged += Settings_PropertyChanged;
        }

        private void Settings_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_IgnorePropertyChanges)
            {
                return;
            }

            ValueHasChanged = true;
        }

        public MonitorSettings Settings { get;  }

        [RelayCommand]
        private void EnableAll() => SetAll(true);

        [RelayCommand]
        private void DisableAll() => SetAll(false);

        /// <summary>
        /// No change flag is set here; marking the parameter changed is left to
        /// Settings_PropertyChanged.
        /// </summary>
        private void SetAll(bool value)
        {
            Settings.MonitorSimulationResult = value;
            Settings.MonitorPropertyChanged = value;
            Settings.MonitorTimeBased = value;
        }

        /// <summary>
        /// The previous suppression flag is restored after copying, so a caller already suppressing
        /// changes keeps that setting.
        /// </summary>
        public void Apply(MonitorParameter other, bool ignorePropertyChanged = false)
        {
            bool old= _IgnorePropertyChanges;
            _IgnorePropertyChanges = ignorePropertyChanged;
            Settings.Apply(other.Settings);
            _IgnorePropertyChanges = old;
        }

        public void Apply(MonitorSettings other, bool ignorePropertyChanged = false)
        {
            bool old = _IgnorePropertyChanges;
            _IgnorePropertyChanges = ignorePropertyChanged;
            Settings.Apply(other);
            _IgnorePropertyChanges = old;
        }
    }
}
