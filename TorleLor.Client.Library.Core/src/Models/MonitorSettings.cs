/*
 * Keeps a monitoring interval in step with a unit-and-value pair: generated change hooks recompute
 * MonitorInterval whenever the unit or value changes. Two flags steer those hooks, one batching
 * the default writes and one holding off defaults and recomputes while the constructor or Apply
 * copy values in. Turning MonitorTimeBased on elsewhere seeds a five-minute default.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.Models
{
  public partial class MonitorSettings : ObservableObject
  {
    #region - Fields -
    /// <summary>
    /// Set only around SetDefaultTimeSpan so its two writes do not each recompute the interval; one
    /// recompute follows afterwards.
    /// </summary>
    private bool _IgnoreTimeBasedPropertyChanges = false;
    /// <summary>
    /// True while the constructor or Apply writes values, so hooks neither seed defaults nor
    /// recompute from half-copied fields.
    /// </summary>
    private bool _DoNotSetDefaultValues = false;
    #endregion

    #region - Properties -
    [ObservableProperty]
    private bool _MonitorPropertyChanged;

    [ObservableProperty]
    private bool _MonitorTimeBased;

    [ObservableProperty]
    private TimeBasedTriggerType _TimeBasedResolution;

    [ObservableProperty]
    private double _TimeBasedInputValue;

    [ObservableProperty]
    private TimeSpan _MonitorInterval;

    [ObservableProperty]
    private bool _MonitorSimulationResult;

    #endregion
    #region - Constructors -
    public MonitorSettings() { }

    public MonitorSettings(TimeSpan monitorInterval, bool onTimeBased, bool onPropertyChanged, bool onResult, TimeBasedTriggerType timeBasedResolution)
    {
      _DoNotSetDefaultValues = true;

      this.MonitorInterval = monitorInterval;
      this.MonitorPropertyChanged = onPropertyChanged;
      this.MonitorSimulationResult = onResult;
      this.MonitorTimeBased = onTimeBased;
      this.TimeBasedResolution = timeBasedResolution;

      // Derives the unit value from the given interval, e.g. 90 minutes at Hour resolution gives
      // 1.5.
      UpdatesTimeBasedInputValue();

      _DoNotSetDefaultValues = false;
    }
    #endregion
    
    #region - Public methods -
    /// <summary>
    /// Copies all six settings from other; a hook fired meanwhile still zeroes the interval if
    /// MonitorTimeBased is off.
    /// </summary>
    public void Apply(MonitorSettings other)
    {
      _DoNotSetDefaultValues = true;
      
      this.MonitorInterval = other.MonitorInterval;
      this.MonitorPropertyChanged = other.MonitorPropertyChanged;
      this.MonitorSimulationResult = other.MonitorSimulationResult;
      this.MonitorTimeBased = other.MonitorTimeBased;
      this.TimeBasedResolution = other.TimeBasedResolution;
      this.TimeBasedInputValue = other.TimeBasedInputValue;

      _DoNotSetDefaultValues = false;
    }
    #endregion
    #region - Private methods - 
    private void SetDefaultTimeSpan()
    {
      this.TimeBasedInputValue = 5; // Minutes
      this.TimeBasedResolution = TimeBasedTriggerType.Minute;
    }
    
    private void UpdatesMonitorInterval()
    {
      // Off means no interval, regardless of flags; otherwise the value is scaled by unit, e.g.
      // Minute and 5 give 00:05:00.
      if (this.MonitorTimeBased == false) this.MonitorInterval = TimeSpan.Zero;
      else if (_IgnoreTimeBasedPropertyChanges) { }
      else if (_DoNotSetDefaultValues) { }
      else 
      {
        this.MonitorInterval = this.TimeBasedResolution switch
        {
          TimeBasedTriggerType.Hour => TimeSpan.FromHours(this.TimeBasedInputValue),
          TimeBasedTriggerType.Minute => TimeSpan.FromMinutes(this.TimeBasedInputValue),
          TimeBasedTriggerType.Second => TimeSpan.FromSeconds(this.TimeBasedInputValue),
          _ => TimeSpan.Zero,
        };
      }
    }

    private void UpdatesTimeBasedInputValue()
    {
      this.TimeBasedInputValue = this.TimeBasedResolution switch
      {
        TimeBasedTriggerType.Hour => MonitorInterval.TotalHours,
        TimeBasedTriggerType.Minute => MonitorInterval.TotalMinutes,
        TimeBasedTriggerType.Second => MonitorInterval.TotalSeconds,
        _ => 0.0,
      };
    }
    #endregion
    #region - Partial methods -
    partial void OnMonitorTimeBasedChanged(bool value)
    {
      // Only switching on outside the constructor or Apply seeds the default, then computes the
      // interval once.
      if (value == false) return; // Not relevant
      else if (_DoNotSetDefaultValues) return;
      {
        _IgnoreTimeBasedPropertyChanges = true;
        SetDefaultTimeSpan();
        _IgnoreTimeBasedPropertyChanges = false;
        UpdatesMonitorInterval();
      }
    }

    /// <summary>
    /// Generated setters call these hooks only when the value actually differs.
    /// </summary>
    partial void OnTimeBasedResolutionChanged(TimeBasedTriggerType value) => UpdatesMonitorInterval();

    partial void OnTimeBasedInputValueChanged(double value) => UpdatesMonitorInterval();
    #endregion
  }
}
