// Stand-in for the simulation API server (not part of this tree), written for this project.
// Runs the configured models of a simulation configuration minute by minute through their
// Logic.VB classes and records the monitored values. Runs complete within the start request, so a
// run is finished (or failed) by the time the start answers; with ApiStandIn:RunInBackground they
// run on a background task instead and can be stopped (cancelled) between minute steps.
using System.Globalization;
using System.Text.Json;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Results;
using SiMon_Common.Models;

namespace TorleLor.Api;

public sealed class SimulationRun
{
    public Guid RunnerId { get; } = Guid.NewGuid();
    public Guid ResultId { get; } = Guid.NewGuid();
    public required Guid SimulationId { get; init; }
    public required Guid GroupId { get; init; }
    public required SimulationConfigurationDto Configuration { get; init; }
    public required DateTime From { get; init; }
    public required DateTime To { get; init; }
    public Dictionary<string, Dictionary<string, double>>? RangeValues { get; init; }
    public DateTime Started { get; set; }
    public DateTime Finished { get; set; }
    public DateTime? CurrentSimulationTime { get; set; }
    public SimulationStatus Status { get; set; } = SimulationStatus.NotStarted;
    public bool Success { get; set; }
    public string FailureReason { get; set; } = "";
    public int SimulatedMinutes { get; set; }
    public AssetPropertyMonitoringResultContainer Data { get; set; } = new();
    /// <summary>Set for runs on a background task: stops the run, and the task that ends with it.</summary>
    public CancellationTokenSource? Stopping { get; set; }
    public Task? Execution { get; set; }

    public string Message => Status == SimulationStatus.Started
        ? $"Running, simulated {SimulatedMinutes} minutes"
        : Success ? $"Simulated {SimulatedMinutes} minutes" : FailureReason;

    public FinishedSimulationDto ToFinishedDto() => new(ResultId, RunnerId, SimulationId, GroupId, Configuration.GeoCoordinate,
        Success, FailureReason, Configuration.Identifier ?? "", Started, Finished, From, To, RangeValues);

    public SimulationStatusDto ToStatusDto() => new(RunnerId, SimulationId, GroupId, Message, Configuration.Identifier ?? "",
        (int)Status, new TimeFrame(From, To), Started, (Status == SimulationStatus.Started ? DateTime.Now : Finished) - Started, CurrentSimulationTime);
}

public static class SimulationRunner
{
    /// <summary>
    /// One run per combination of the ranged values (UseRanged) of all configured models, each
    /// value going from StartValue to EndValue by StepValue. Without ranged values there is one
    /// run. Null when there would be more than maxRuns runs.
    /// </summary>
    public static List<Dictionary<(int Model, string Property), double>>? RangeCombinations(SimulationConfigurationDto configuration, int maxRuns)
    {
        var combinations = new List<Dictionary<(int, string), double>> { new() };
        for (var index = 0; index < configuration.Configurations.Count; index++)
        {
            foreach (var range in configuration.Configurations[index].ConfigurationProperties?.RangeConfigurationProperties ?? [])
            {
                if (!range.UseRanged) continue;
                var values = RangeValues(range);
                if ((long)combinations.Count * values.Count > maxRuns) return null;
                combinations = combinations
                    .SelectMany(c => values.Select(v => new Dictionary<(int, string), double>(c) { [(index, range.PropertyName)] = v }))
                    .ToList();
            }
        }
        return combinations;
    }

    private static List<double> RangeValues(ModelRangeConfigurationPropertyDto range)
    {
        var start = ToDouble(range.StartValue);
        var end = range.EndValue is null ? start : ToDouble(range.EndValue);
        var step = range.StepValue;
        if (step <= 0 || end <= start) return [start];

        var values = new List<double>();
        for (var k = 0; start + k * step <= end + step * 1e-9; k++)
            values.Add(Math.Round(start + k * step, 10));
        return values;
    }

    private static double ToDouble(object? value) => value switch
    {
        JsonElement { ValueKind: JsonValueKind.Number } e => e.GetDouble(),
        JsonElement { ValueKind: JsonValueKind.String } e => double.Parse(e.GetString()!, CultureInfo.InvariantCulture),
        null => 0,
        _ => Convert.ToDouble(value, CultureInfo.InvariantCulture)
    };

    /// <summary>Runs the configuration from start to end within the call.</summary>
    public static SimulationRun Run(ModelCatalogue catalogue, Guid simulationId, Guid groupId, DateTime from, DateTime to,
        SimulationConfigurationDto configuration, Dictionary<(int Model, string Property), double>? combination = null)
    {
        var run = Prepare(simulationId, groupId, from, to, configuration, combination);
        Execute(catalogue, run, combination, new object(), CancellationToken.None);
        return run;
    }

    /// <summary>
    /// A run that has started (Status Started) and runs on a background task; cancelling stopping
    /// (or the server stopping) cancels it. Readers and the task share sync.
    /// </summary>
    public static SimulationRun RunInBackground(ModelCatalogue catalogue, Guid simulationId, Guid groupId, DateTime from, DateTime to,
        SimulationConfigurationDto configuration, Dictionary<(int Model, string Property), double>? combination, object sync,
        CancellationToken stopping)
    {
        var run = Prepare(simulationId, groupId, from, to, configuration, combination);
        run.Stopping = CancellationTokenSource.CreateLinkedTokenSource(stopping);
        var token = run.Stopping.Token;
        run.Execution = Task.Run(() => Execute(catalogue, run, combination, sync, token));
        return run;
    }

    private static SimulationRun Prepare(Guid simulationId, Guid groupId, DateTime from, DateTime to,
        SimulationConfigurationDto configuration, Dictionary<(int Model, string Property), double>? combination) => new()
        {
            SimulationId = simulationId,
            GroupId = groupId,
            Configuration = configuration,
            From = from,
            To = to,
            RangeValues = combination is { Count: > 0 }
                ? combination.GroupBy(x => x.Key.Model).ToDictionary(
                    g => $"{configuration.Configurations[g.Key].ModelIdentifier}_{configuration.Configurations[g.Key].ModelConfigID}",
                    g => g.ToDictionary(x => x.Key.Property, x => x.Value))
                : null,
            Started = DateTime.Now,
            Status = SimulationStatus.Started
        };

    /// <summary>
    /// Sets each configured model's posted values (ranged ones from the combination, else their
    /// start value), then steps every model once per minute from From up to (not including) To and
    /// records the monitored properties. Any failure ends the run with Success false and the
    /// reason. A cancelled run stops between minute steps and keeps what was monitored up to then.
    /// Progress and the outcome are written under sync.
    /// </summary>
    private static void Execute(ModelCatalogue catalogue, SimulationRun run, Dictionary<(int Model, string Property), double>? combination,
        object sync, CancellationToken cancellation)
    {
        var (configuration, from, to) = (run.Configuration, run.From, run.To);
        AssetPropertyMonitoringResultContainer data = new();
        var (success, failureReason, status) = (false, "", SimulationStatus.Finished);
        try
        {
            var assets = configuration.Configurations
                .Select((model, index) => new AssetRecorder(catalogue, configuration, model, index, combination))
                .ToList();

            var minute = 0;
            var time = from;
            for (; time < to && !cancellation.IsCancellationRequested; time = time.AddMinutes(1), minute++)
            {
                foreach (var asset in assets)
                    asset.Step(time, minute);
                lock (sync)
                {
                    run.CurrentSimulationTime = time;
                    run.SimulatedMinutes = minute + 1;
                }
            }
            foreach (var asset in assets)
                asset.Finish(time < to ? time : to);

            data = new AssetPropertyMonitoringResultContainer { Assets = assets.Select(x => x.Result).ToList() };
            success = time >= to;
            if (!success)
                (failureReason, status) = ($"Cancelled after {minute} simulated minutes", SimulationStatus.Cancelled);
        }
        catch (Exception exception)
        {
            var inner = exception is System.Reflection.TargetInvocationException { InnerException: { } e } ? e : exception;
            failureReason = inner.Message;
        }

        lock (sync)
        {
            (run.Data, run.Success, run.FailureReason) = (data, success, failureReason);
            run.Finished = DateTime.Now;
            run.Status = status;
        }
    }

    /// <summary>One configured model during a run: its Logic.VB instance and what is monitored of it.</summary>
    private sealed class AssetRecorder
    {
        private readonly ModelSpec _Model;
        private readonly object _Target;
        private readonly List<Monitor> _Monitors;

        public AssetRecorder(ModelCatalogue catalogue, SimulationConfigurationDto configuration, ModelConfigurationDto model, int index,
            Dictionary<(int Model, string Property), double>? combination)
        {
            _Model = catalogue.Find(model.ModelID)
                     ?? throw new InvalidOperationException($"Unknown model {model.ModelID} ('{model.ModelIdentifier}')");
            _Target = _Model.Create(configuration);

            var posted = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            foreach (var property in model.ConfigurationProperties?.ConfigurationProperties ?? [])
                posted[property.PropertyName] = property.Value;
            foreach (var range in model.ConfigurationProperties?.RangeConfigurationProperties ?? [])
                posted[range.PropertyName] = combination != null && combination.TryGetValue((index, range.PropertyName), out var value)
                    ? value
                    : range.StartValue;

            foreach (var name in posted.Keys)
            {
                if (_Model.Find(name) is not { IsSettable: true })
                    throw new InvalidOperationException($"Model '{_Model.Name}' has no configuration property '{name}'");
            }
            // Set in the model's property order, which some classes depend on.
            foreach (var property in _Model.Properties.Where(x => x.IsSettable && posted.ContainsKey(x.Name)))
                property.Write(_Target, posted[property.Name]);

            var monitored = model.MonitorProperties?.MonitorProperties is { Count: > 0 } list
                ? list.Select(x => (Property: _Model.Find(x.PropertyName)
                                              ?? throw new InvalidOperationException($"Model '{_Model.Name}' has no property '{x.PropertyName}'"),
                    Settings: x.MonitorSettings))
                : _Model.Properties.Select(x => (Property: x, Settings: (PropertyMonitorSettingDto?)ModelCatalogue.DefaultMonitorSetting(x)));

            Result = new AssetMonitoringResult { AssetName = model.ModelIdentifier, DisplayName = model.ModelDisplayName };
            _Monitors = [];
            foreach (var (property, settings) in monitored)
            {
                var effective = settings ?? new PropertyMonitorSettingDto(false, true, TimeBasedTriggerType.Minute, TimeSpan.FromMinutes(1), false);
                if (!effective.MonitorTimeBased && !effective.MonitorPropertyChanged && !effective.MonitorSimulationResult)
                    continue;
                var values = new PropertyValueCollection
                {
                    AssetName = model.ModelIdentifier,
                    PropertyName = property.Name,
                    DisplayName = property.Name,
                    Unit = property.Unit,
                    Description = property.Description
                };
                Result.Properties.Add(values);
                _Monitors.Add(new Monitor(property, effective, values));
            }
        }

        public AssetMonitoringResult Result { get; }

        public void Step(DateTime time, int minute)
        {
            _Model.Step(_Target, time);
            foreach (var monitor in _Monitors)
                monitor.Observe(_Target, time, minute);
        }

        public void Finish(DateTime to)
        {
            foreach (var monitor in _Monitors.Where(x => x.Settings.MonitorSimulationResult))
                monitor.Values.PropertyValues.Add(new PropertyValue(monitor.Property.Read(_Target)!, to));
        }
    }

    /// <summary>
    /// Time-based: every MonitorInterval (whole minutes, at least one; without an interval one unit
    /// of TimeBasedResolution). Changed: whenever the value differs from the minute before.
    /// </summary>
    private sealed class Monitor(ModelProperty property, PropertyMonitorSettingDto settings, PropertyValueCollection values)
    {
        private readonly int _IntervalMinutes = (int)Math.Max(1, Math.Round(settings.MonitorInterval > TimeSpan.Zero
            ? settings.MonitorInterval.TotalMinutes
            : settings.TimeBasedResolution == TimeBasedTriggerType.Hour ? 60 : 1));
        private object? _Last;

        public ModelProperty Property { get; } = property;
        public PropertyMonitorSettingDto Settings { get; } = settings;
        public PropertyValueCollection Values { get; } = values;

        public void Observe(object target, DateTime time, int minute)
        {
            var due = Settings.MonitorTimeBased && minute % _IntervalMinutes == 0;
            if (!due && !Settings.MonitorPropertyChanged)
                return;
            var value = Property.Read(target);
            var changed = Settings.MonitorPropertyChanged && (minute == 0 || !Equals(value, _Last));
            if (changed || due)
                Values.PropertyValues.Add(new PropertyValue(value!, time));
            _Last = value;
        }
    }
}
