/*
 * Builds one static simulation configuration for tests with six models, one each for int, long,
 * double, bool, DateTime and string. Each model pairs a property container with a monitor
 * container, and both carry the model's fixed container ID. A type switch on the same generic
 * argument picks each container. The property side lists typed properties with and without a
 * predefined value, plus Nullable variants for value types. The monitor side lists four
 * properties, each with a different combination of monitor flags. The static constructor builds
 * the result once, and Configuration exposes it.
 */
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using System;
using System.Collections.Generic;

namespace TorleLor.Shared.Resources.TestData;

/// <summary>
/// Resembles a default simulation configuration that configures models for all primitive data types for monitor container and property container.
/// </summary>
public static class AllDataTypesSimulationConfiguration
{
    /// <summary>
    /// Test simulation ID
    /// </summary>
    public static Guid SimulationId { get; } = Guid.Parse("10000000-0001-0001-0000-000000000000");

    /// <summary>
    /// Test simulation configuration ID
    /// </summary>
    public static Guid SimulationConfigId { get; } = Guid.Parse("11000000-0001-0001-0000-000000000000");

    /// <summary>
    /// Test int model container ID
    /// </summary>
    public static Guid IntModelContainerId { get; } = Guid.Parse("00000000-0001-0001-0000-000000000000");

    /// <summary>
    /// Test long model container ID
    /// </summary>
    public static Guid LongModelContainerId { get; } = Guid.Parse("00000000-0001-0002-0000-000000000000");

    /// <summary>
    /// Test double model container ID
    /// </summary>
    public static Guid DoubleModelContainerId { get; } = Guid.Parse("00000000-0001-0003-0000-000000000000");

    /// <summary>
    /// Test date time model container ID
    /// </summary>
    public static Guid DateTimeModelContainerId { get; } = Guid.Parse("00000000-0001-0004-0000-000000000000");

    /// <summary>
    /// Test string model container ID
    /// </summary>
    public static Guid StringModelContainerId { get; } = Guid.Parse("00000000-0001-0005-0000-000000000000");

    /// <summary>
    /// Test boolean model container ID
    /// </summary>
    public static Guid BooleanModelContainerId { get; } = Guid.Parse("00000000-0001-0006-0000-000000000000");

    /// <summary>
    /// Simulation identifier
    /// </summary>
    public static string SimulationIdentifier { get; } = "Default";

    /// <summary>
    /// Static property initializers run before this body, so the fixed IDs and SimulationIdentifier
    /// are already set when CreateConfiguration reads them. The configuration is built once per
    /// type initialization, so its Guid.NewGuid and DateTime.Now values are the same on every read
    /// of Configuration.
    /// </summary>
    static AllDataTypesSimulationConfiguration()
    {
        Configuration = CreateConfiguration();
    }

    /// <summary>
    /// Simulation configuration DTO with models that contain configurations for all primitive data types
    /// </summary>
    public static SimulationConfigurationDto Configuration { get; }

    #region Creation methods

    private static SimulationConfigurationDto CreateConfiguration()
    {
        var dto = new SimulationConfigurationDto(
            SimulationId,
            SimulationConfigId,
            SimulationIdentifier,
            CreateModelConfigurations(),
            null,
            null, 
            null,
            false);

        return dto;
    }

    private static List<ModelConfigurationDto> CreateModelConfigurations()
    {
        // The list order is int, long, double, bool, DateTime, string, which does not follow the
        // container ID numbering (DateTime ends in 0004, string in 0005, bool in 0006). Index 3
        // therefore holds the bool model. The second argument is a new GUID per model.
        var configurations = new List<ModelConfigurationDto>()
        {
            new(IntModelContainerId,
            Guid.NewGuid(),
            "int-model",
            "int-model",
            CreatePropertyContainer<int>(),
            CreateMonitorContainer<int>(),
            false,
            true),
            new(
            LongModelContainerId,
            Guid.NewGuid(),
            "long-model",
            "long-model",
            CreatePropertyContainer<long>(),
            CreateMonitorContainer<long>(),
            false,
            true),
            new(
            DoubleModelContainerId,
            Guid.NewGuid(),
            "double-model",
            "double-model",
            CreatePropertyContainer<double>(),
            CreateMonitorContainer<double>(),
            false,
            true),
            new(
            BooleanModelContainerId,
            Guid.NewGuid(),
            "bool-model",
            "bool-model",
            CreatePropertyContainer<bool>(),
            CreateMonitorContainer<bool>(),
            false,
            true),
            new(
            DateTimeModelContainerId,
            Guid.NewGuid(),
            "datetime-model",
            "datetime-model",
            CreatePropertyContainer<DateTime>(),
            CreateMonitorContainer<DateTime>(),
            false,
            true),
            new(
            StringModelContainerId,
            Guid.NewGuid(),
            "string-model",
            "string-model",
            CreatePropertyContainer<string>(),
            CreateMonitorContainer<string>(),
            false,
            true),
        };

        return configurations;
    }

    /// <summary>
    /// Maps T to its property container builder. The default branch returns a fresh ID with an
    /// empty property list, but the shown callers pass only the six handled types.
    /// </summary>
    private static ModelConfigurationPropertiesDto CreatePropertyContainer<T>()
    {
        var type = typeof(T);

        return type switch
        {
            Type when type == typeof(int) => CreateIntModelPropertyContainer(),
            Type when type == typeof(long) => CreateLongModelPropertyContainer(),
            Type when type == typeof(double) => CreateDoubleModelPropertyContainer(),
            Type when type == typeof(bool) => CreateBooleanModelPropertyContainer(),
            Type when type == typeof(DateTime) => CreateDateTimeModelPropertyContainer(),
            Type when type == typeof(string) => CreateStringModelPropertyContainer(),
            _ => new ModelConfigurationPropertiesDto(Guid.NewGuid(), [], null)
        };
    }

    private static ModelConfigurationPropertiesDto CreateIntModelPropertyContainer() => new(
        IntModelContainerId,
        CreateModelPropertyCollection(123),
        null);

    /// <summary>
    /// 123123123123 exceeds the int range, so the literal is already a long. T is inferred as long,
    /// and the value fills both the Int64 and the Nullable&lt;Int64&gt; WithValue entries.
    /// </summary>
    private static ModelConfigurationPropertiesDto CreateLongModelPropertyContainer() => new(
        LongModelContainerId,
        CreateModelPropertyCollection((long)123123123123),
        null);

    private static ModelConfigurationPropertiesDto CreateDoubleModelPropertyContainer() => new(
        DoubleModelContainerId,
        CreateModelPropertyCollection(123.123d),
        null);

    private static ModelConfigurationPropertiesDto CreateBooleanModelPropertyContainer() => new(
        BooleanModelContainerId,
        CreateModelPropertyCollection(true),
        null);

    /// <summary>
    /// DateTime.Now is read once during type initialization, so this predefined value differs
    /// between runs but stays constant within one.
    /// </summary>
    private static ModelConfigurationPropertiesDto CreateDateTimeModelPropertyContainer() => new(
        DateTimeModelContainerId,
        CreateModelPropertyCollection(DateTime.Now),
        null);

    /// <summary>
    /// The string argument binds to the non-generic overload below, because the generic one
    /// requires a value type.
    /// </summary>
    private static ModelConfigurationPropertiesDto CreateStringModelPropertyContainer() => new(
        StringModelContainerId,
        CreateModelPropertyCollection("Jane Sample"),
        null);

    /// <summary>
    /// Produces four entries per value type. For T = int these are Int32NoValue and Int32WithValue
    /// typed int, then Nullable&lt;Int32&gt;NoValue and Nullable&lt;Int32&gt;WithValue typed int?.
    /// Both WithValue entries get 123, and both NoValue entries get null.
    /// </summary>
    private static List<ModelConfigurationPropertyDto> CreateModelPropertyCollection<T>(T value) where T : struct
    {
        var collection = new List<ModelConfigurationPropertyDto>();
        var type = typeof(T);
        var nullType = typeof(Nullable<T>);
        // The name is composed by hand because Type.Name of a Nullable<T> is "Nullable`1", which
        // would give every nullable entry the same prefix regardless of T.
        var nullTypeName = $"Nullable<{type.Name}>";
        
        // Each call uses an Add overload taking name, type, predefined value and metadata, and
        // AsDescription builds the metadata.
        collection.Add(type.Name + "NoValue", type, null, $"{type.Name} property without predefined value".AsDescription());
        collection.Add(type.Name + "WithValue", type, value, $"{type.Name} property with predefined value".AsDescription());
        collection.Add(nullTypeName + "NoValue", nullType, null, $"{nullTypeName} property without predefined value".AsDescription());
        collection.Add(nullTypeName + "WithValue", nullType, value, $"{nullTypeName} property with predefined value".AsDescription());

        return collection;
    }

    /// <summary>
    /// String is a reference type, so there is no Nullable variant and only the two String entries
    /// are created.
    /// </summary>
    private static List<ModelConfigurationPropertyDto> CreateModelPropertyCollection(string value)
    {
        var collection = new List<ModelConfigurationPropertyDto>();
        var type = typeof(string);
        
        collection.Add(type.Name + "NoValue", type, null, $"{type.Name} property without predefined value".AsDescription());
        collection.Add(type.Name + "WithValue", type, value, $"{type.Name} property with predefined value".AsDescription());

        return collection;
    }

    /// <summary>
    /// Uses the same type dispatch as CreatePropertyContainer&lt;T&gt;. Its fallback returns a
    /// fresh ID with no monitored properties.
    /// </summary>
    private static ModelMonitorPropertiesDto CreateMonitorContainer<T>() 
    {
        var type = typeof(T);

        return type switch
        {
            Type when type == typeof(int) => CreateIntModelMonitorContainer(),
            Type when type == typeof(long) => CreateLongModelMonitorContainer(),
            Type when type == typeof(double) => CreateDoubleModelMonitorContainer(),
            Type when type == typeof(bool) => CreateBoolModelMonitorContainer(),
            Type when type == typeof(DateTime) => CreateDateTimeModelMonitorContainer(),
            Type when type == typeof(string) => CreateStringModelMonitorContainer(),
            _ => new ModelMonitorPropertiesDto(Guid.NewGuid(), [])
        };
    }

    /// <summary>
    /// Reuses the int model's container ID, matching the property container built for the same
    /// model.
    /// </summary>
    private static ModelMonitorPropertiesDto CreateIntModelMonitorContainer() => new(
        IntModelContainerId,
        CreateMonitorConfigurations<int>()
    );

    /// <summary>
    /// Every monitor container below uses its own model's container ID.
    /// </summary>
    private static ModelMonitorPropertiesDto CreateLongModelMonitorContainer() => new(
        LongModelContainerId,
        CreateMonitorConfigurations<long>()
    );

    private static ModelMonitorPropertiesDto CreateDoubleModelMonitorContainer() => new(
        DoubleModelContainerId,
        CreateMonitorConfigurations<double>()
    );

    private static ModelMonitorPropertiesDto CreateStringModelMonitorContainer() => new(
        StringModelContainerId,
        CreateMonitorConfigurations<string>()
    );

    private static ModelMonitorPropertiesDto CreateDateTimeModelMonitorContainer() => new(
        DateTimeModelContainerId,
        CreateMonitorConfigurations<DateTime>()
    );

    private static ModelMonitorPropertiesDto CreateBoolModelMonitorContainer() => new(
        BooleanModelContainerId,
        CreateMonitorConfigurations<bool>()
    );

    /// <summary>
    /// The names are identical for every type, so all six models expose MonitorAll, MonitorChange,
    /// MonitorResult and Monitor5Minutes and differ only in property type. There is no struct
    /// constraint here, so string is accepted directly.
    /// </summary>
    private static List<ModelMonitorPropertyDto> CreateMonitorConfigurations<T>()
    {
        var type = typeof(T);

        var configurations = new List<ModelMonitorPropertyDto>()
        {
            new("MonitorAll",
                type,
                CreateMonitorAllSetting(),
                "Property that has all monitors".AsDescription()),
            new("MonitorChange",
                type,
                CreateMonitorChange(),
                "Property that has only change monitors".AsDescription()),
            new("MonitorResult",
                type,
                CreateMonitorResult(),
                "Property that has only result monitors".AsDescription()),
            new("Monitor5Minutes",
                type,
                CreateMonitorTime(),
                "Property that has only time based monitors".AsDescription()),
        };

        return configurations;
    }

    private static PropertyMonitorSettingDto CreateMonitorAllSetting() => CreateMonitorSettings(true, true, true);
    private static PropertyMonitorSettingDto CreateMonitorChange() => CreateMonitorSettings(true, false, false);
    private static PropertyMonitorSettingDto CreateMonitorTime() => CreateMonitorSettings(false, true, false);
    private static PropertyMonitorSettingDto CreateMonitorResult() => CreateMonitorSettings(false, false, true);

    /// <summary>
    /// The DTO takes its arguments in a different order than this method: change, time, trigger
    /// type, interval, result. CreateMonitorResult's (false, false, true) therefore becomes
    /// new(false, false, Minute, 5 minutes, true). The minute trigger and five-minute interval are
    /// set even when the time flag is false.
    /// </summary>
    private static PropertyMonitorSettingDto CreateMonitorSettings(bool change, bool time, bool result)
    {
        var type = TimeBasedTriggerType.Minute;
        var intervall = TimeSpan.FromMinutes(5);

        return new PropertyMonitorSettingDto(change, time, type, intervall, result);
    }

    /// <summary>
    /// This private extension on string is usable only inside this class. It wraps the text in a
    /// one-item metadata list under the key "Description".
    /// </summary>
    private static List<PropertyMetaDataDto> AsDescription(this string description)
    {
        var collection = new List<PropertyMetaDataDto>();

        collection.Add(new("Description", description));

        return collection;
    }
    #endregion
}
