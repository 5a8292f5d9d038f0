/*
 * Wraps one typed configuration value that can be filled from another parameter or from a DTO and
 * edited in a view. The generic subclass converts incoming objects, including JSON elements, to
 * its own type. It sets ValueHasChanged only for changes that did not arrive through TrySetValue.
 * The abstract range subclass adds end and step values and can switch between single and ranged
 * input because it sets CanUseRange.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Client.Library.Utility;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Models
{
    public abstract partial class ConfigurationParameter : PropertyParameter
    {
        [ObservableProperty] private bool _CanUseRange;
        [ObservableProperty] private bool _UseRanged;
        [ObservableProperty] private bool _IsNullable;

        public abstract bool TrySetValue(object? value);
        public abstract object? GetValue();

        protected ConfigurationParameter(bool isNullable)
        {
            IsNullable = isNullable;
        }

        /// <summary>
        /// Copies only the start value and always turns ranged mode off; if TrySetValue cannot
        /// convert the value, the current value stays.
        /// </summary>
        public void Apply(ConfigurationParameter other)
        {
            object? value = other.GetValue();

            TrySetValue(value);

            UseRanged = false;
        }

        /// <summary>
        /// The DTO value is passed as is, so a JsonElement produced by deserialization is converted
        /// inside TrySetValue, and a value it cannot convert is ignored.
        /// </summary>
        public void Apply(ModelConfigurationPropertyDto propertyDto)
        {
            TrySetValue(propertyDto.Value);
        }

        /// <summary>
        /// Backs a generated ToggleRangedCommand and does nothing unless CanUseRange is true.
        /// </summary>
        [RelayCommand]
        private void ToggleRanged()
        {
            if (!CanUseRange)
            {
                return;
            }

            UseRanged = !UseRanged;
        }
    }

    public abstract partial class RangeConfigurationParameter : ConfigurationParameter
    {
        public abstract bool TrySetEndValue(object? value);
        public abstract bool TrySetStepValue(object? value);
        public abstract object? GetEndValue();
        public abstract double GetStepValue();

        protected RangeConfigurationParameter(bool isNullable) : base(isNullable)
        {
            IsNullable = isNullable;
            CanUseRange = true;
        }

        /// <summary>
        /// Copies start, end and step in that order and takes over the other's ranged mode; the
        /// setters' success results are ignored.
        /// </summary>
        public void Apply(RangeConfigurationParameter other)
        {
            object? startValue= other.GetValue();
            object? endValue = other.GetEndValue();
            double stepValue = other.GetStepValue();

            TrySetValue(startValue);
            TrySetEndValue(endValue);
            TrySetStepValue(stepValue);
            UseRanged = other.UseRanged;
        }

        public void Apply(ModelRangeConfigurationPropertyDto propertyDto)
        {
            TrySetValue(propertyDto.StartValue);

            UseRanged = propertyDto.UseRanged;

            // In single-value mode the DTO's end and step are not used, and null is passed to both
            // setters instead.
            if (UseRanged)
            {
                TrySetEndValue(propertyDto.EndValue);
                TrySetStepValue(propertyDto.StepValue);
            }
            else
            {
                TrySetEndValue(null);
                TrySetStepValue(null);
            }
        }
    }

    public partial class ConfigurationParameter<T> : ConfigurationParameter
    {
        /// <summary>
        /// Set while TrySetValue writes Value, so OnValueChanged can tell loaded values from user
        /// edits.
        /// </summary>
        private bool _IgnoreValueChanged = false;

        [ObservableProperty] private T _Value = default!;

        public ConfigurationParameter(bool nullable = false) : base(nullable)
        {
            Type = typeof(T);
            ReadableType = typeof(T).Name;
        }

        public override object? GetValue() => Value;

        public override bool TrySetValue(object? value)
        {
            try
            {
                _IgnoreValueChanged = true;

                // A JsonElement is converted through JsonElementConverter first. If that yields
                // null or another type, the direct type check below fails too unless T is
                // JsonElement. Exceptions from the converter propagate, but the finally block
                // still clears the flag.
                if (value is System.Text.Json.JsonElement jsonValue)
                {
                    object? convertedValue = JsonElementConverter.RetrieveValue<T>(jsonValue);

                    if (convertedValue is T jsonConvertedValue)
                    {
                        Value = jsonConvertedValue;
                        return true;
                    }
                }

                // Example: with T as int, a boxed 5 sets Value to 5, but a boxed long 5 is not an
                // int, so false is returned.
                if (value is T standardValue)
                {
                    Value = standardValue;
                    return true;
                }

                return false;
            }
            finally
            {
                _IgnoreValueChanged = false;
            }
        }

        /// <summary>
        /// Generated hook that the Value setter calls only when the new value differs. Loads
        /// through TrySetValue leave ValueHasChanged untouched.
        /// </summary>
        partial void OnValueChanged(T value)
        {
            if (_IgnoreValueChanged)
            {
                return;
            }

            ValueHasChanged = true;
        }
    }
}
