/*
 * Builds randomized copies of simulation configuration DTOs for demo data. The work descends from
 * a simulation configuration to each model configuration, then to its plain and ranged properties.
 * Each level builds new DTOs instead of changing its input. A value is replaced only when its
 * declared type has a generator in the type table. Otherwise the original value is kept. Clone
 * copies a configuration through a JSON round trip.
 */
using TorleLor.Shared.DTO;
using System.Text.Json;

namespace TorleLor.Client.Library.Utility
{
    public static class DemoDataCreator
    {
        /// <summary>
        /// One Random instance serves every generator below, so all values come from a single
        /// sequence.
        /// </summary>
        private static readonly Random _Random = new();
        /// <summary>
        /// Maps a CLR type to a generator that returns a boxed value. A type missing here yields
        /// null from GetRandomValueForPropertyType, and callers then fall back to the existing
        /// value.
        /// </summary>
        private static readonly Dictionary<Type, Func<object>> _TypeFunctions = new()
        {
            { typeof(int), () => GetRandomInt() },
            { typeof(double), () => GetRandomDouble() },
            { typeof(long), () => GetRandomLong() },
            { typeof(bool), () => GetRandomBool() },
            { typeof(string), () => GetRandomString() }
        };

        public static SimulationConfigurationDto RandomizeSimulationConfiguration(this SimulationConfigurationDto dto, string identifier)
        {
            var configurations = dto.Configurations;
            List<ModelConfigurationDto> modelConfigurations = [];
            foreach (var configuration in configurations)
            {
                var mcfg = RandomizeModelConfigurationProperties(configuration);
                modelConfigurations.Add(mcfg);
            }
            // The copy keeps the IDs, coordinate and dates, takes the given identifier in place of
            // the original, and passes false for the last argument.
            return new SimulationConfigurationDto(dto.SimulationID, dto.SimulationConfigID, identifier, modelConfigurations, dto.GeoCoordinate, dto.StartDate, dto.EndDate, false);
        }

        public static ModelConfigurationDto RandomizeModelConfigurationProperties(this ModelConfigurationDto dto)
        {
            var properties = dto.ConfigurationProperties.RandomizeModelConfigurationProperties();
            // Monitor properties are reused unchanged, and the two trailing flags are fixed as
            // false and true.
            return new ModelConfigurationDto(dto.ModelID, dto.ModelConfigID, dto.ModelIdentifier, dto.ModelDisplayName, properties, dto.MonitorProperties, false, true);
        }

        public static ModelConfigurationPropertiesDto RandomizeModelConfigurationProperties(this ModelConfigurationPropertiesDto dto)
        {
            List<ModelConfigurationPropertyDto> modelConfigurationProperties = [];
            List<ModelRangeConfigurationPropertyDto> rangedConfigurationProperties = [];

            var cfgs = dto.ConfigurationProperties;
            // A null list is treated as empty, so the result always holds non-null, possibly empty
            // lists.
            if (cfgs is not null)
            {
                foreach (var prop in cfgs)
                {
                    var mprop = RandomizeModelConfigurationProperty(prop);
                    modelConfigurationProperties.Add(mprop);
                }
            }

            var ranges = dto.RangeConfigurationProperties;
            if (ranges is not null)
            {
                foreach (var prop in ranges)
                {
                    var mprop = RandomizeRangedModelConfigurationProperty(prop);
                    rangedConfigurationProperties.Add(mprop);
                }
            }
            return new ModelConfigurationPropertiesDto(dto.ModelID, modelConfigurationProperties, rangedConfigurationProperties);
        }

        public static ModelConfigurationPropertyDto RandomizeModelConfigurationProperty(this ModelConfigurationPropertyDto dto)
        {
            // A null Type, a null inner Type or an unsupported type all leave the original Value
            // in place.
            var value = GetRandomValueForPropertyType(dto.Type?.Type) ?? dto.Value;
            return new ModelConfigurationPropertyDto(dto.PropertyName, dto.Type, value, dto.MetaData, dto.Settings);
        }

        public static ModelRangeConfigurationPropertyDto RandomizeRangedModelConfigurationProperty(this ModelRangeConfigurationPropertyDto dto)
        {
            var type = dto.Type?.Type;
            object start;
            // The end value is kept unless the ranged branch below replaces it.
            object end = dto.EndValue;
            int steps = 0;
            if (dto.UseRanged)
            {
                // Start and end are drawn independently, with no ordering between them. For
                // example, an int start of 73 can pair with an end of 12.
                start = GetRandomValueForPropertyType(type) ?? dto.StartValue;
                end = GetRandomValueForPropertyType(type) ?? dto.EndValue;
                // Int is always in the table, so this yields 0 to 99. The pattern match only
                // unboxes the value.
                var randomSteps = GetRandomValueForPropertyType(typeof(int));
                if (randomSteps is int randomStepCount)
                {
                    steps = randomStepCount;
                }
            }
            else
            {
                // In the non-ranged case only the start changes, and steps remain 0.
                start = GetRandomValueForPropertyType(type) ?? dto.StartValue;
            }
            return new ModelRangeConfigurationPropertyDto(dto.PropertyName, dto.Type, start, end, steps, dto.UseRanged, dto.MetaData, dto.Settings);
        }

        private static object? GetRandomValueForPropertyType(Type? dtoType)
        {
            if (dtoType is null) return null;

            if (_TypeFunctions.TryGetValue(dtoType, out var func) is false)
                return null;
            else return func();
        }

        /// <summary>
        /// The result lies in [min, max). For example, NextDouble returning 0.25 gives 0 + 0.25 *
        /// 100 = 25.0.
        /// </summary>
        private static double GetRandomDouble(double min = 0.0, double max = 100.0) =>
            min + _Random.NextDouble() * (max - min);
        /// <summary>
        /// The upper bound is exclusive, so the defaults give 0 to 99. The long generator below
        /// works the same way.
        /// </summary>
        private static int GetRandomInt(int min = 0, int max = 100) =>
            _Random.Next(min, max);
        private static long GetRandomLong(long min = 0, long max = 100) =>
            _Random.NextInt64(min, max);
        /// <summary>
        /// Values 50 to 99 give true out of 0 to 99, an even split.
        /// </summary>
        private static bool GetRandomBool() =>
            _Random.Next(0, 100) >= 50;
        /// <summary>
        /// Takes the first eight hex characters of a fresh GUID, which is enough for a short random
        /// label.
        /// </summary>
        private static string GetRandomString() =>
            Guid.NewGuid().ToString().Substring(0, 8);

        public static SimulationConfigurationDto Clone(this SimulationConfigurationDto dto)
        {
            // The copy shares no references with the source, but it includes only what
            // System.Text.Json serializes.
            var json = JsonSerializer.Serialize(dto);
            return JsonSerializer.Deserialize<SimulationConfigurationDto>(json);
        }
    }
}
