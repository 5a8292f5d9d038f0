/*
 * Converts a JsonElement into a boxed value of a requested CLR type. The supported types are
 * double, bool, int, string and DateTime. It returns null for any other type, and for a bool or
 * string element it cannot read.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using SiMon_Common.Extensions;

namespace TorleLor.Client.Library.Utility
{
    public static class JsonElementConverter
    {
        public static object? RetrieveValue<T>(JsonElement fixedValueElement)
        {
            Type expectedDataType = typeof(T);

            return RetrieveValueBasedOnType(fixedValueElement, expectedDataType);
        }

        /// <summary>
        /// Extension form that takes the target type at run time; RetrieveValue&lt;T&gt; passes
        /// typeof(T) here.
        /// </summary>
        public static object? RetrieveValueBasedOnType(this JsonElement fixedValueElement, Type expectedDataType)
        {
            if (expectedDataType == null)
            {
                return null;
            }

            // double, int and DateTime use the throwing getters, so an element of the wrong kind
            // raises an exception instead of returning null.
            if (expectedDataType == typeof(double))
            {
                return fixedValueElement.GetDouble();
            }

            if (expectedDataType == typeof(bool))
            {
                if (fixedValueElement.TryGetBoolean(out bool valueBool))
                {
                    return valueBool;
                }

                // Numbers count as bools, with nonzero meaning true. For example, 2 passes
                // TryGetInt32 and becomes true, while 0.5 fails TryGetInt32 and is passed as a
                // double to IsZero.
                if (fixedValueElement.ValueKind == JsonValueKind.Number && fixedValueElement.TryGetInt32(out int valueInt))
                {
                    return valueInt != 0;
                }

                if (fixedValueElement.ValueKind == JsonValueKind.Number && fixedValueElement.TryGetDouble(out double valueDouble))
                {
                    return !valueDouble.IsZero();
                }
            }
            else if (expectedDataType == typeof(int))
            {
                return fixedValueElement.GetInt32();
            }
            else if (expectedDataType == typeof(string))
            {
                // A JSON null also succeeds here, giving null, so for string the result is null
                // either way.
                if (fixedValueElement.TryGetString(out string? valueString))
                {
                    return valueString;
                }
            }
            else if (expectedDataType == typeof(DateTime))
            {
                return fixedValueElement.GetDateTime();
            }

            return null;
        }
    }
}
