using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Linq;
using System.Text.Json;
using TorleLor.Client.Library.Utility;


namespace TorleLor.Client.Library.Models
{
    /// <summary>
    /// Configuration parameter that has a range that is applicable
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public partial class RangeConfigurationParameter<T> : RangeConfigurationParameter
    {
        /// <summary>
        /// Start of the range; Value2 holds the end, and no ordering between the two is enforced
        /// here.
        /// </summary>
        [ObservableProperty]
        private T _Value = default;
        [ObservableProperty]
        private T _Value2 = default;
        /// <summary>
        /// Step between range values, kept as double for every T, so an integer range exposes a
        /// fractional step as is.
        /// </summary>
        [ObservableProperty]
        private double _StepValue = 1;

        /// <summary>
        /// Set only while a TrySet method runs, so values loaded programmatically do not mark the
        /// parameter as changed by the user.
        /// </summary>
        private bool _IgnoreValueChanged = false;


        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public RangeConfigurationParameter(bool nullable = false) : base(nullable)
        {
            // Set the type and the readable type
            Type = typeof(T);
            ReadableType = typeof(T).Name;
        }

        #region ABSTRACT IMPLEMENTATIONS
        /// <summary>
        /// Returns the first value from the range of values
        /// </summary>
        /// <returns></returns>
        public override object GetValue()
        {
            return Value;
        }

        /// <summary>
        /// Returns the second value from the range of values
        /// </summary>
        /// <returns></returns>
        public override object GetEndValue()
        {
            return Value2;
        }

        /// <summary>
        /// Returns the step value
        /// </summary>
        /// <returns></returns>
        public override double GetStepValue()
        {
            return StepValue;
        }

        /// <summary>
        /// Attempts to set the value based on a provided value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool TrySetValue(object value)
        {
            try
            {
                // Raised before any assignment and cleared in the finally block, so an early
                // return or a conversion exception still leaves change tracking on.
                _IgnoreValueChanged = true;
                // JSON input is converted to T first; if that conversion yields another type, the
                // value may still match T directly below, otherwise false is returned and Value is
                // untouched.
                if (value is JsonElement e)
                {
                    object resultItem = JsonElementConverter.RetrieveValue<T>(e);
                    if (resultItem is T result)
                    {
                        Value = result;
                        return true;
                    }
                }
                if (value is T directResult)
                {
                    Value = directResult;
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
        /// Attempts to set the value based on a provided value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool TrySetEndValue(object value)
        {
            try
            {
                _IgnoreValueChanged = true;
                if (value is JsonElement e)
                {
                    object resultItem = JsonElementConverter.RetrieveValue<T>(e);
                    if (resultItem is T result)
                    {
                        Value2 = result;
                        return true;
                    }
                }
                if (value is T directResult)
                {
                    Value2 = directResult;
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
        /// Attempts to set the value based on a provided value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool TrySetStepValue(object value)
        {
            try
            {
                _IgnoreValueChanged = true;
                // Only a boxed double is accepted, so an int or a JsonElement step is rejected,
                // unlike the start and end values.
                if (value is not double result)
                {
                    return false;
                }
                StepValue = result;
                return true;
            }
            finally
            {
                _IgnoreValueChanged = false;
            }
        }
        #endregion ABSTRACT IMPLEMENTATIONS

        #region PROPERTY CHANGED OVERRIDES

        /// <summary>
        /// Called whenever the value is changed
        /// </summary>
        /// <param name="value"></param>
        partial void OnValueChanged(T value)
        {
            // Skips values assigned through TrySet methods; any other assignment flags the
            // parameter as changed, and nothing here clears the flag again.
            if (_IgnoreValueChanged)
            {
                return;
            }
            ValueHasChanged = true;
        }

        /// <summary>
        /// Called whenever the value 2 is changed
        /// </summary>
        /// <param name="value"></param>
        partial void OnValue2Changed(T value)
        {
            if (_IgnoreValueChanged)
            {
                return;
            }
            ValueHasChanged = true;
        }

        /// <summary>
        /// Called whenever the step value is changed
        /// </summary>
        /// <param name="value"></param>
        partial void OnStepValueChanged(double value)
        {
            if (_IgnoreValueChanged)
            {
                return;
            }
            ValueHasChanged = true;
        }

        #endregion
    }
}
