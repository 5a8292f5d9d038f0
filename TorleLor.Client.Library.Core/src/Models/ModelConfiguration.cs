using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;

namespace TorleLor.Client.Library.Models;

public partial class ModelConfiguration : ObservableObject
{
    /// <summary>
    /// The name of this configuration for the model, to allow model configurations to be swapped between
    /// multiple runs.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayValue))]
    public partial string DisplayName { get; set; } = string.Empty;

    /// <summary>
    /// The instance identifier matching the instance of the simulation model.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayValue))]
    public partial string InstanceId { get; set; } = string.Empty;

    /// <summary>
    /// Should the interface show the controls to select and apply the system templates.
    /// </summary>
    [ObservableProperty]
    public partial bool ShowTemplateSelection { get; set; } = false;

    [ObservableProperty]
    public partial bool IsDefault { get; set; } = false;

    [ObservableProperty]
    public partial bool IsModifiable { get; set; } = true;

    /// <summary>
    /// Unique identifier for this record in the database.
    /// </summary>
    [ObservableProperty]
    public partial Guid Id { get; set; }

    [ObservableProperty]
    public partial SimulationModelInfo Info { get; set; }

    /// <summary>
    /// A list of zero or more parameters that are to be applied to the loaded instance of the model.
    /// </summary>
    public List<ConfigurationParameter> ConfigurationParameter { get; } = new();

    /// <summary>
    /// A list of the properties for a instance of the model that are to monitored and the parameters to 
    /// configure that monitoring.
    /// </summary>
    public List<MonitorParameter> PropertyMonitors { get; } = new();

    /// <summary>
    /// A value to display in a dropdown list.
    /// </summary>
    public string DisplayValue => GetDisplayValue();

    /// <summary>
    /// The model parameter template to be applied to this one.
    /// </summary>
    [ObservableProperty]
    public partial ModelConfiguration SelectedModelTemplate { get; set; } = null;

    /// <summary>
    /// A list of templates that this model can use to configure itself, according to the function set for this model.
    /// </summary>
    [ObservableProperty]
    public partial List<ModelConfiguration> ApplicableModelTemplates { get; set; } = new List<ModelConfiguration>();

    /// <summary>
    /// Called when the <see cref="ApplicableModelTemplates"/> value is changed.
    /// </summary>
    /// <param name="value">The new value</param>
    partial void OnApplicableModelTemplatesChanged(List<ModelConfiguration> value)
    {
        // A null or empty list hides the template selection controls.
        ShowTemplateSelection = value != null && value.Count > 0;
    }

    /// <summary>
    /// Called when the <see cref="DisplayName"/> value is changed.
    /// </summary>
    /// <param name="oldValue">The current saved value.</param>
    /// <param name="newValue">The new value to be saved.</param>
    partial void OnDisplayNameChanged(string oldValue, string newValue) => Trace.TraceInformation($"- DisplayName: {oldValue} => {newValue}");

    /// <summary>
    /// Update this model instance using the supplied instance.
    /// </summary>
    /// <param name="other"></param>
    /// <exception cref="InvalidOperationException"></exception>
    public void Apply(ModelConfiguration other)
    {
        //  Both models need to be of the same type
        if (Info?.SimulationModelId != other.Info?.SimulationModelId) throw new InvalidOperationException("Can only copy information between models of the same type");
        // The guard above also lets through two configurations that both have a null Info.
        Trace.TraceInformation($"Updating model configuration");

        // Only parameter and monitor values are copied. Name, ids and flags of this configuration
        // are kept.
        ApplyConfigurationParameter(other);

        ApplyMonitorParameter(other);

        Trace.TraceInformation($"Updated model configuration");
    }

    /// <summary>
    /// Add to the existing collection of templates available to this model configuration.
    /// </summary>
    /// <param name="templates">The list of templates to be added.</param>
    /// <param name="clearList">Should the existing list of templates be cleared first.</param>
    public void AddApplicableModelTemplates(List<ModelConfiguration> templates, bool clearList = false)
    {
        // Clear and Add change the list in place, so OnApplicableModelTemplatesChanged does not
        // run and ShowTemplateSelection is set by hand below.
        if (clearList) ApplicableModelTemplates.Clear();
        foreach (var configuration in templates)
        {
            // Contains uses the list's default equality. This skips templates already present and
            // also repeats within the supplied list.
            if (ApplicableModelTemplates.Contains(configuration)) continue;
            ApplicableModelTemplates.Add(configuration);
        }
        // This mirrors the rule in OnApplicableModelTemplatesChanged: selection is shown only when
        // at least one template exists.
        ShowTemplateSelection = ApplicableModelTemplates != null && ApplicableModelTemplates.Count > 0;
    }
    /// <summary>
    /// Apply the configuration parameter from the passed instance of the model.
    /// </summary>
    /// <param name="other">Source instance</param>
    private void ApplyConfigurationParameter(ModelConfiguration other)
    {
        // ToDictionary throws if two parameters in this configuration share a Name, so names must
        // be unique here. Duplicates are allowed in the source list, where a later one simply
        // overwrites the earlier.
        var configurationDictionary = ConfigurationParameter.ToDictionary(x => x.Name);
        foreach (var item in other.ConfigurationParameter)
        {
            // Matching is by Name only. Source parameters with no match here are ignored, and
            // parameters here with no match in the source keep their values.
            if (!configurationDictionary.TryGetValue(item.Name,out var parameter)) continue;

            // The range-specific Apply is used only when both sides are range parameters. Any
            // other pairing, including a range meeting a plain parameter, falls back to the base
            // Apply.
            if (parameter is RangeConfigurationParameter existingRange &&
                item is RangeConfigurationParameter updatedRange)
                existingRange.Apply(updatedRange);
            else
                parameter.Apply(item);
        }
    }

    /// <summary>
    /// Apply the monitor parameters from the passed instance of the model.
    /// </summary>
    /// <param name="other">Source instance</param>
    private void ApplyMonitorParameter(ModelConfiguration other)
    {
        // As with configuration parameters, duplicate monitor names in this list make ToDictionary
        // throw.
        var monitorDictionary = PropertyMonitors.ToDictionary(x => x.Name);
        foreach (var item in other.PropertyMonitors)
        {
            // Monitors are matched by Name. Unmatched monitors on either side are left alone.
            if (!monitorDictionary.TryGetValue(item.Name, out var parameter)) continue;
            parameter.Apply(item, false);
        }
    }

    /// <summary>
    /// Applies information from the passed instance of the model configuration to this one, to allow saving.
    /// </summary>
    /// <param name="other">Source instance.</param>
    public void UpdateModelProperties(ModelConfiguration other)
    {
        Trace.TraceInformation($"Updating model configuration properties for model {InstanceId} config {Id}");

        // Only DisplayName is taken over. Parameters and monitors are not touched here. Setting it
        // raises change notification for DisplayValue as well.
        DisplayName = other.DisplayName;
    }

    /// <summary>
    /// Returns the value to display.
    /// </summary>
    /// <returns>Returns <see cref="DisplayName"/> if set, otherwise removes the leading "model_" from the <see cref="InstanceId"/> and returns the remainder.</returns>
    private string GetDisplayValue()
    {
        // A name of only whitespace counts as unset and falls back to the instance id.
        if (!string.IsNullOrWhiteSpace(DisplayName)) return DisplayName;
        var input = InstanceId;
        var prefix = "model_";

        // For example, "model_pump3" displays as "pump3". An id without the prefix is returned
        // unchanged, and an empty id gives an empty value.
        if (input.StartsWith(prefix))
        {
            return input[prefix.Length..];
        }

        return input;
    }

    [RelayCommand]
    public void ApplyTemplate()
    {
        // With no template selected the command does nothing, rather than failing the type check
        // in Apply.
        if(SelectedModelTemplate == null) return;
        Apply(SelectedModelTemplate);
    }

    /// <summary>
    /// These commands act on every monitor in PropertyMonitors, and on an empty list they do
    /// nothing.
    /// </summary>
    [RelayCommand]
    private void EnableAllPropertyMonitors() => PropertyMonitors.SetAllMonitors(true);

    [RelayCommand]
    private void DisableAllPropertyMonitors() => PropertyMonitors.SetAllMonitors(false);

    [RelayCommand]
    private void EnableAllTimeBasedPropertyMonitors() => PropertyMonitors.SetTimeBasedMonitors(true);

    [RelayCommand]
    private void DisableAllTimeBasedPropertyMonitors() => PropertyMonitors.SetTimeBasedMonitors(false);

    [RelayCommand]
    private void EnableAllValueChangePropertyMonitors() => PropertyMonitors.SetPropertyChangedMonitors(true);

    [RelayCommand]
    private void DisableAllValueChangePropertyMonitors() => PropertyMonitors.SetPropertyChangedMonitors(false);

    [RelayCommand]
    private void EnableAllResultPropertyMonitors() => PropertyMonitors.SetResultMonitors(true);
    [RelayCommand]
    private void DisableAllResultPropertyMonitors() => PropertyMonitors.SetResultMonitors(false);
}
public static class ModelConfigurationExtensions
{
    /// <summary>
    /// Each item sets all three of its monitor flags to the same value.
    /// </summary>
    public static void SetAllMonitors(this List<MonitorParameter> monitors, bool value) => monitors.ForEach(x => x.SetAllMonitors(value));
    public static void SetAllMonitors(this MonitorParameter monitor, bool value)
    {
        // The three flags are independent, so the order of these calls does not matter.
        monitor.SetPropertyChangedMonitor(value);
        monitor.SetTimeBasedMonitor(value);
        monitor.SetResultMonitor(value);
    }
    public static void SetPropertyChangedMonitors(this List<MonitorParameter> monitors, bool value) => monitors.ForEach(x => x.SetPropertyChangedMonitor(value));
    public static void SetPropertyChangedMonitor(this MonitorParameter monitor, bool value) => monitor.Settings.MonitorPropertyChanged = value;

    public static void SetTimeBasedMonitors(this List<MonitorParameter> monitors, bool value) => monitors.ForEach(x => x.SetTimeBasedMonitor(value));
    public static void SetTimeBasedMonitor(this MonitorParameter monitor, bool value) => monitor.Settings.MonitorTimeBased = value;

    public static void SetResultMonitors(this List<MonitorParameter> monitors, bool value) => monitors.ForEach(x => x.SetResultMonitor(value));
    public static void SetResultMonitor(this MonitorParameter monitor, bool value) => monitor.Settings.MonitorSimulationResult = value;

}
