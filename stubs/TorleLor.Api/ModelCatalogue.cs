// Stand-in for the simulation API server (not part of this tree), written for this project.
// The model catalogue: one simulation model per simulation class of Logic.VB (001). Each model
// lists the class's properties as configuration, input and output properties; the configuration
// and input properties are settable, all of them can be monitored. Defaults are read from a fresh
// instance. Battery, photovoltaic module and layered storage are stepped through small adapter
// classes below, because their Logic.VB classes are static helpers or take their size at
// construction.
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Logic.VB.Battery;
using Logic.VB.CHP;
using Logic.VB.Gasboiler;
using Logic.VB.HeatPump;
using Logic.VB.LayeredStorage;
using Logic.VB.PhotovoltaicModule;
using SiMon_Classes;
using SiMon_Common.DataStructures;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;

namespace TorleLor.Api;

/// <summary>One property of a model: how it is used, its CLR property and the type sent to clients.</summary>
public sealed record ModelProperty(string Name, ModelConfigurationPropertyType Kind, PropertyInfo Info, Type WireType,
    object? DefaultValue, string Unit, string Description)
{
    public bool IsSettable => Kind != ModelConfigurationPropertyType.Output;

    public object? Read(object target)
    {
        var value = Info.GetValue(target);
        return value is Enum ? Convert.ToInt32(value) : value;
    }

    public void Write(object target, object? value)
    {
        var converted = ConvertValue(value, Info.PropertyType);
        if (converted != null)
            Info.SetValue(target, converted);
    }

    /// <summary>
    /// Converts a posted value (a JsonElement, or a number from a range) to the property type.
    /// Enums travel as their numbers. Null leaves the property at its current value.
    /// </summary>
    private static object? ConvertValue(object? value, Type type)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (value is JsonElement element)
        {
            value = element.ValueKind switch
            {
                JsonValueKind.Null or JsonValueKind.Undefined => null,
                JsonValueKind.True => true,
                JsonValueKind.False => false,
                JsonValueKind.Number => element.GetDouble(),
                JsonValueKind.String => element.GetString(),
                _ => throw new InvalidOperationException($"Unsupported value {element.GetRawText()}")
            };
        }
        if (value is null) return null;
        if (target.IsEnum)
            return value is string name && !double.TryParse(name, System.Globalization.CultureInfo.InvariantCulture, out _)
                ? Enum.Parse(target, name, true)
                : Enum.ToObject(target, Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture));
        return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
    }
}

/// <summary>A simulation model: its identity, how an instance is made and stepped one minute, and its properties.</summary>
public sealed class ModelSpec
{
    public required Guid Id { get; init; }
    public required Type LogicType { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required List<string> Tags { get; init; }
    public required Func<SimulationConfigurationDto?, object> Create { get; init; }
    public required Action<object, DateTime> Step { get; init; }
    public required List<ModelProperty> Properties { get; init; }

    public string TypeName => LogicType.Name;

    public ModelProperty? Find(string name) => Properties.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
}

public sealed class ModelCatalogue
{
    private const ModelConfigurationPropertyType C = ModelConfigurationPropertyType.Configuration;
    private const ModelConfigurationPropertyType I = ModelConfigurationPropertyType.Input;
    private const ModelConfigurationPropertyType O = ModelConfigurationPropertyType.Output;

    public ModelCatalogue() => Models = Build();

    public List<ModelSpec> Models { get; private set; }

    /// <summary>Reads the catalogue again from the simulation classes.</summary>
    public void Reload() => Models = Build();

    public ModelSpec? Find(Guid id) => Models.FirstOrDefault(x => x.Id == id);

    /// <summary>Finds a model by its id, its type name or its name.</summary>
    public ModelSpec? Find(string identifier) => Guid.TryParse(identifier, out var id)
        ? Find(id)
        : Models.FirstOrDefault(x => x.TypeName.Equals(identifier, StringComparison.OrdinalIgnoreCase)
                                     || x.Name.Equals(identifier, StringComparison.OrdinalIgnoreCase));

    public List<ModelSpec> Search(string pattern)
    {
        var text = pattern.Replace("*", "");
        return Models.Where(x => x.Name.Contains(text, StringComparison.OrdinalIgnoreCase)
                                 || x.TypeName.Contains(text, StringComparison.OrdinalIgnoreCase)
                                 || x.Description.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();
    }

    #region Models

    private static List<ModelSpec> Build() =>
    [
        Spec(typeof(SimulationCHP), "CHP", "Combined heat and power unit", ["heat", "electricity"],
            _ => new SimulationCHP((int)SimulationCHP.CHPTypes.CalculateWithTInAndTTargetAndPowerPercentage),
            (SimulationCHP x, DateTime _) => x.CalcMinute(),
            P("TypeCHP", C, "", "Calculation type (1: from inlet temperature, target temperature and power rate)"),
            P("PthMax", C, "kW", "Maximum thermal power"),
            P("PthMin", C, "kW", "Minimum thermal power"),
            P("PelMax", C, "kW", "Maximum electric power"),
            P("PelMin", C, "kW", "Minimum electric power"),
            P("DurationStartUp", C, "", "Start-up duration"),
            P("DurationMinimumRun", C, "", "Minimum run duration"),
            P("DurationMinimumPause", C, "", "Minimum pause duration"),
            P("TTarget", C, "°C", "Target outlet temperature"),
            P("TTargetMax", C, "°C", "Maximum target temperature"),
            P("TInMax", C, "°C", "Maximum inlet temperature"),
            P("PTargetRate", C, "%", "Power rate, percentage of the maximum power"),
            P("TIn", I, "°C", "Inlet temperature"),
            P("QIn", I, "m³/h", "Inlet volume flow"),
            P("TOut", O, "°C", "Outlet temperature"),
            P("QOut", O, "m³/h", "Outlet volume flow"),
            P("PthOut", O, "kW", "Thermal power"),
            P("PelOut", O, "kW", "Electric power"),
            P("CounterStarts", O, "", "Number of starts"),
            P("CurrentState", O, "", "State (0 off, 1 running, 2 starting, 99 error)")),

        Spec(typeof(SimulationGasBoiler), "Gas boiler", "Gas boiler heating a water flow", ["heat"],
            _ => new SimulationGasBoiler(1),
            (SimulationGasBoiler x, DateTime _) => x.GasboilerCalcMinute(),
            P("TypeGasboiler", C, "", "Calculation type 1 to 5 (how flow and power follow from the inputs)"),
            P("PthMin", C, "kW", "Minimum thermal power"),
            P("PthMax", C, "kW", "Maximum thermal power"),
            P("TinMax", C, "°C", "Maximum inlet temperature"),
            P("Qmin", C, "m³/h", "Minimum volume flow"),
            P("Qmax", C, "m³/h", "Maximum volume flow"),
            P("EfficiencyRate", C, "%", "Efficiency"),
            P("StartupDelay", C, "", "Start-up delay"),
            P("MinimumRunDuration", C, "", "Minimum run duration"),
            P("MinimumPauseDuration", C, "", "Minimum pause duration"),
            P("TTarget", C, "°C", "Target outlet temperature"),
            P("PTarget", C, "kW", "Target thermal power"),
            P("PTargetPercentage", C, "%", "Target power, percentage of the maximum thermal power"),
            P("Tin", I, "°C", "Inlet temperature"),
            P("Qin", I, "m³/h", "Inlet volume flow"),
            P("OutToutput", O, "°C", "Outlet temperature"),
            P("OutVolumeflow", O, "m³/h", "Outlet volume flow"),
            P("OutPower", O, "kW", "Thermal power"),
            P("CounterStarts", O, "", "Number of starts"),
            P("CurrentState", O, "", "State (0 off, 1 running, 2 starting, 99 error)")),

        // Manufacturer and product come before PTargetPercentage: its setter maps the value by them.
        Spec(typeof(SimulationHeatPump), "Heat pump", "Heat pump moving heat from a source to a sink", ["heat", "electricity"],
            _ => new SimulationHeatPump(1, SimulationHeatPump.HeatPumpSourceTypes.air),
            (SimulationHeatPump x, DateTime _) => x.HeatPumpCalcMinute(),
            P("TypeHeatPump", C, "", "Calculation type 1 to 4"),
            P("TypeSource", C, "", "Source type (1 water, 2 air, 3 glycol 30 %)"),
            P("ManufacturerID", C, "", "Manufacturer, selects the COP table"),
            P("ProductID", C, "", "Product, selects the COP table"),
            P("PelecMin", C, "kW", "Minimum electric power"),
            P("PelecMax", C, "kW", "Maximum electric power"),
            P("QSourceMin", C, "m³/h", "Minimum source volume flow"),
            P("QSourceMax", C, "m³/h", "Maximum source volume flow"),
            P("QSinkMin", C, "m³/h", "Minimum sink volume flow"),
            P("QSinkMax", C, "m³/h", "Maximum sink volume flow"),
            P("StartupDelay", C, "s", "Start-up delay"),
            P("RunDurationMin", C, "s", "Minimum run duration"),
            P("PauseDurationMin", C, "s", "Minimum pause duration"),
            P("TTarget", C, "°C", "Target sink outlet temperature"),
            P("TTargetMax", C, "°C", "Maximum sink outlet temperature"),
            P("DeltaTSinkMin", C, "K", "Minimum temperature lift on the sink side"),
            P("DeltaTSourceMin", C, "K", "Minimum temperature drop on the source side"),
            P("DeltaTSinkTarget", C, "K", "Target temperature lift on the sink side"),
            P("DeltaTSourceTarget", C, "K", "Target temperature drop on the source side"),
            P("PTargetPercentage", C, "%", "Target power, percentage of the maximum"),
            P("TargetThermalPower", C, "kW", "Target thermal power"),
            P("TinSink", I, "°C", "Sink inlet temperature"),
            P("TinSource", I, "°C", "Source inlet temperature"),
            P("QinSink", I, "m³/h", "Sink inlet volume flow"),
            P("QinSource", I, "m³/h", "Source inlet volume flow"),
            P("OutToutputSink", O, "°C", "Sink outlet temperature"),
            P("OutToutputSource", O, "°C", "Source outlet temperature"),
            P("OutVolumeflowSink", O, "m³/h", "Sink volume flow"),
            P("OutVolumeflowSource", O, "m³/h", "Source volume flow"),
            P("OutPowerThermal", O, "kW", "Thermal power"),
            P("OutPowerElectric", O, "kW", "Electric power"),
            P("CounterStarts", O, "", "Number of starts"),
            P("CurrentState", O, "", "State (0 off, 1 running, 2 starting, 99 error)"),
            P("CurrentSessionRunningSeconds", O, "s", "Running time of the current session"),
            P("CurrentSessionPauseRemainingSeconds", O, "s", "Remaining pause"),
            P("CurrentSessionStartUpRemainingSeconds", O, "s", "Remaining start-up time")),

        Spec(typeof(SimulationBattery), "Battery", "Battery charged or discharged each minute", ["electricity", "storage"],
            _ => new BatteryModel(),
            (BatteryModel x, DateTime _) => x.Step(),
            P("Capacity", C, "kWh", "Capacity"),
            P("BatteryType", C, "", "Battery type (0 lithium-ion, 1 nickel-metal hydride, 2 lead-acid)"),
            P("InitialChargeLevel", C, "kWh", "Charge level at the start"),
            P("Power", I, "kW", "Charging power; a negative value discharges"),
            P("ChargeLevel", O, "kWh", "Charge level"),
            P("Surplus", O, "", "Amount beyond the battery's limit, as returned by the charge or discharge step"),
            P("CanCharge", O, "", "The battery is not full"),
            P("CanDischarge", O, "", "The battery is not empty")),

        Spec(typeof(SimulationSSP), "Layered storage", "Hot-water tank of temperature layers", ["heat", "storage"],
            _ => new LayeredStorageModel(),
            (LayeredStorageModel x, DateTime _) => x.Step(),
            P("StorageVolume", C, "l", "Tank volume"),
            P("InitialTemperature", C, "°C", "Temperature of all layers at the start"),
            P("IncomingLayerPercentage", C, "%", "Height of the inlet, percentage of the tank height"),
            P("OutgoingLayerPercentage", C, "%", "Height of the outlet, percentage of the tank height"),
            P("IncomingTemperature", I, "°C", "Temperature of the incoming water"),
            P("IncomingVolume", I, "l", "Water pushed in per minute; a negative value reverses the flow"),
            P("OutgoingTemperature", O, "°C", "Temperature at the outlet"),
            P("TopTemperature", O, "°C", "Temperature of the top layer"),
            P("MiddleTemperature", O, "°C", "Temperature at half height"),
            P("BottomTemperature", O, "°C", "Temperature of the bottom layer")),

        Spec(typeof(PhotovoltaicLogic), "Photovoltaic", "Photovoltaic module following the sun between sunrise and sunset", ["electricity"],
            configuration => new PhotovoltaicModel(configuration?.GeoCoordinate),
            (PhotovoltaicModel x, DateTime time) => x.Step(time),
            P("PowerMax", C, "kW", "Peak power"),
            P("InclinationAngle", C, "°", "Inclination of the modules"),
            P("DirectionAngle", C, "°", "Direction of the modules"),
            P("SolarPower", O, "kW", "Power along the day curve between sunrise and sunset"),
            P("Efficiency", O, "%", "Efficiency for inclination and direction"),
            P("Power", O, "kW", "Power after efficiency")),
    ];

    private static (string Name, ModelConfigurationPropertyType Kind, string Unit, string Description) P(
        string name, ModelConfigurationPropertyType kind, string unit, string description) => (name, kind, unit, description);

    private static ModelSpec Spec<T>(Type logicType, string name, string description, List<string> tags,
        Func<SimulationConfigurationDto?, T> create, Action<T, DateTime> step,
        params (string Name, ModelConfigurationPropertyType Kind, string Unit, string Description)[] properties) where T : class
    {
        var fresh = create(null);
        var list = properties.Select(p =>
        {
            var info = typeof(T).GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance)
                       ?? throw new InvalidOperationException($"{typeof(T).Name} has no property {p.Name}");
            var wireType = Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType;
            if (wireType.IsEnum) wireType = typeof(int);
            var property = new ModelProperty(p.Name, p.Kind, info, wireType, null, p.Unit, p.Description);
            return property with { DefaultValue = property.Read(fresh) };
        }).ToList();

        return new ModelSpec
        {
            Id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(logicType.FullName!))),
            LogicType = logicType,
            Name = name,
            Description = description,
            Tags = tags,
            Create = configuration => create(configuration),
            Step = (target, time) => step((T)target, time),
            Properties = list
        };
    }

    #endregion

    #region Wire shapes

    public static SimulationModelDto ToModelDto(ModelSpec model) =>
        new(model.Id, [model.LogicType.FullName!], model.Name, model.TypeName, model.Description, false, false,
            model.Tags, false, Guid.Empty, 0, "", true);

    /// <summary>
    /// The editor template is a macro text holding only the meta line: the model's inputs and
    /// outputs as the editor reads them, compressed as the client expects.
    /// </summary>
    public static SimulationModelWithEditorDataDto ToModelWithEditorDto(ModelSpec model)
    {
        var meta = new clsMacroTemplateMetaData
        {
            SName = model.TypeName,
            Header = model.Name,
            Description = model.Description,
            InputDKs = model.Properties.Where(x => x.Kind == I)
                .Select((x, i) => new clsIODKMetaData { PName = x.Name, Header = x.Description, DKType = DataType(x), IOElementType = IOElementType.Input, Position = i })
                .ToList(),
            OutputDKs = model.Properties.Where(x => x.Kind == O)
                .Select((x, i) => new clsIODKMetaData { PName = x.Name, Header = x.Description, DKType = DataType(x), IOElementType = IOElementType.Output, Position = i })
                .ToList()
        };
        var macroText = "'Meta: " + Newtonsoft.Json.JsonConvert.SerializeObject(meta);
        var dto = ToModelDto(model);
        return new(dto.SimulationModelId, dto.AdditionalIdentifier, dto.Name, dto.TypeName, dto.Description, dto.IsDynamic,
            dto.IsHiddenFromEditor, dto.modelTags, dto.IsVariant, dto.VariantBaseModelId, dto.VariantInputNumber,
            dto.VariantIdentifier, dto.CanHaveConfigurations,
            new EditorTemplateDto(model.TypeName, modWebsocket.CompressString(macroText)));
    }

    private static clsDataKonfig.DataKonfigTyp DataType(ModelProperty property) =>
        property.WireType == typeof(bool) ? clsDataKonfig.DataKonfigTyp._Bool
        : property.WireType == typeof(int) ? clsDataKonfig.DataKonfigTyp._Integer
        : clsDataKonfig.DataKonfigTyp._Numeric;

    public static ModelConfigurationPropertiesDto ToConfigurationProperties(ModelSpec model) =>
        new(model.Id, model.Properties.Where(x => x.IsSettable)
            .Select(x => new ModelConfigurationPropertyDto(x.Name, new SerializableType(x.WireType), x.DefaultValue, MetaData(x),
                new ModelConfigurationPropertySettingDto { PropertyType = x.Kind }))
            .ToList(), []);

    /// <summary>Every property can be monitored; outputs are monitored every 15 minutes by default.</summary>
    public static ModelMonitorPropertiesDto ToMonitorProperties(ModelSpec model) =>
        new(model.Id, model.Properties
            .Select(x => new ModelMonitorPropertyDto(x.Name, new SerializableType(x.WireType), DefaultMonitorSetting(x), MetaData(x)))
            .ToList());

    public static PropertyMonitorSettingDto DefaultMonitorSetting(ModelProperty property) =>
        new(false, property.Kind == O, TimeBasedTriggerType.Minute, TimeSpan.FromMinutes(15), false);

    /// <summary>The model's default configuration; its id is derived from the model id, so it stays the same.</summary>
    public static ModelConfigurationDto ToFullConfiguration(ModelSpec model) =>
        new(model.Id, new Guid(MD5.HashData(model.Id.ToByteArray())), model.TypeName, model.Name,
            ToConfigurationProperties(model), ToMonitorProperties(model), true, false);

    /// <summary>
    /// A model configuration for one model instance on a definition page (macro id, name and
    /// display name), with the model's default values.
    /// </summary>
    public static ModelConfigurationDto ToInstanceConfiguration(ModelSpec model, Guid instanceId, string identifier, string displayName) =>
        new(model.Id, instanceId, identifier, displayName, ToConfigurationProperties(model), ToMonitorProperties(model));

    /// <summary>No image; the display data are the model's inputs and outputs.</summary>
    public static SimulationModelDisplayDto ToDisplay(ModelSpec model, bool includeDisplayData)
    {
        if (!includeDisplayData)
            return new(model.Id, SimulationModelDisplayType.None, new Version(1, 0));

        List<IOData> IO(ModelConfigurationPropertyType kind) => model.Properties.Where(x => x.Kind == kind)
            .Select(x => new IOData(x.Name, new IOSettings { IsConfigurationProperty = false },
                new Dictionary<string, string> { ["Description"] = x.Description, ["Unit"] = x.Unit }))
            .ToList();

        return new(model.Id, SimulationModelDisplayType.None, new Version(1, 0), null, new IODisplayData(IO(I), IO(O)));
    }

    private static List<PropertyMetaDataDto> MetaData(ModelProperty property)
    {
        List<PropertyMetaDataDto> list = [new("Description", property.Description)];
        if (property.Unit.Length > 0) list.Add(new("Unit", property.Unit));
        return list;
    }

    #endregion
}

#region Adapters for the static or size-bound Logic.VB classes

/// <summary>Keeps the charge level between minutes and charges or discharges through SimulationBattery.</summary>
public sealed class BatteryModel
{
    private double _InitialChargeLevel;

    public double Capacity { get; set; }
    public SimulationBattery.BatteryType BatteryType { get; set; }
    public double InitialChargeLevel { get => _InitialChargeLevel; set { _InitialChargeLevel = value; ChargeLevel = value; } }
    public double Power { get; set; }
    public double ChargeLevel { get; private set; }
    public double Surplus { get; private set; }
    public bool CanCharge { get; private set; }
    public bool CanDischarge { get; private set; }

    public void Step()
    {
        var level = ChargeLevel;
        Surplus = Power >= 0
            ? SimulationBattery.AttemptCharge(Power, Capacity, ref level, BatteryType)
            : SimulationBattery.AttemptDischarge(-Power, Capacity, ref level, BatteryType);
        ChargeLevel = level;
        CanCharge = SimulationBattery.CheckIfChargingPossible(Capacity, level);
        CanDischarge = SimulationBattery.CheckIfDischargingPossible(level);
    }
}

/// <summary>Builds the SimulationSSP at the first minute, once volume and start temperature are set.</summary>
public sealed class LayeredStorageModel
{
    private SimulationSSP? _Storage;

    public LayeredStorageModel()
    {
        // The tank's own fallbacks for a missing volume and start temperature are the defaults.
        var fallback = new SimulationSSP(null, null);
        StorageVolume = fallback.StorageVolume;
        InitialTemperature = fallback.get_TbyLayer(1);
    }

    public double StorageVolume { get; set; }
    public double InitialTemperature { get; set; }
    public double IncomingLayerPercentage { get; set; }
    public double OutgoingLayerPercentage { get; set; }
    public double IncomingTemperature { get; set; }
    public double IncomingVolume { get; set; }
    public double OutgoingTemperature { get; private set; }
    public double TopTemperature { get; private set; }
    public double MiddleTemperature { get; private set; }
    public double BottomTemperature { get; private set; }

    public void Step()
    {
        _Storage ??= new SimulationSSP(StorageVolume, InitialTemperature);
        OutgoingTemperature = _Storage.DoStorage(IncomingTemperature, IncomingLayerPercentage, OutgoingLayerPercentage, IncomingVolume);
        TopTemperature = _Storage[100.0];
        MiddleTemperature = _Storage[50.0];
        BottomTemperature = _Storage.get_TbyLayer(1);
    }
}

/// <summary>
/// Power along PhotovoltaicLogic's day curve between sunrise and sunset (SunCalculations, in UTC) at
/// the configuration's location, or PhotovoltaicLogic's default location without one.
/// </summary>
public sealed class PhotovoltaicModel(GeoCoordinateDto? location)
{
    private readonly double _Longitude = location?.Longitude ?? PhotovoltaicLogic.GetLongituteBasedOnLocation("");
    private readonly double _Latitude = location?.Latitude ?? PhotovoltaicLogic.GetLatitudeBasedOnLocation("");
    private DateTime _Day = DateTime.MinValue;
    private DateTime _Sunrise;
    private DateTime _Sunset;

    public double PowerMax { get; set; }
    public double InclinationAngle { get; set; }
    public double DirectionAngle { get; set; }
    public double SolarPower { get; private set; }
    public double Efficiency { get; private set; }
    public double Power { get; private set; }

    public void Step(DateTime time)
    {
        if (time.Date != _Day)
        {
            _Day = time.Date;
            _Sunrise = SunCalculations.GetSunrise(_Day, _Longitude, _Latitude, TimeZoneInfo.Utc);
            _Sunset = SunCalculations.GetSunset(_Day, _Longitude, _Latitude, TimeZoneInfo.Utc);
        }
        SolarPower = PhotovoltaicLogic.CalculateCurrentSolarPower(time, _Sunrise, _Sunset, PowerMax);
        Efficiency = PhotovoltaicLogic.GetCurrentEfficiency(InclinationAngle, DirectionAngle);
        Power = SolarPower * Efficiency / 100;
    }
}

#endregion
