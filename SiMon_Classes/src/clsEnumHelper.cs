/*
 * Lists every value of an enum type together with its description, and EnumValueDescription is the
 * holder for each pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SiMon_Classes
{
    public static class modEnumHelper
    {

        /// <summary>
        /// A non-enum type yields an empty sequence instead of an error. The Select is deferred, so
        /// descriptions are looked up again each time the result is enumerated.
        /// </summary>
        public static IEnumerable<EnumValueDescription> GetAllValuesAndDescriptions(Type type)
        {
            if (type.IsEnum == false)
                return Enumerable.Empty<EnumValueDescription>();

            var enumValues = Enum.GetValues(type).OfType<Enum>();
            return enumValues.Select(e => new EnumValueDescription
            {
                EnumValue = e,
                EnumDescription = modEnumExtensions.GetEnumDescription(e)
            });
        }
    }

    public class EnumValueDescription
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object _EnumValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _EnumDescription;

        /// <summary>
        /// RuntimeHelpers.GetObjectValue copies a boxed value type, so the stored value does not
        /// share its box with the caller's.
        /// </summary>
        public object EnumValue { get => _EnumValue; set => _EnumValue = RuntimeHelpers.GetObjectValue(value); }
        public string EnumDescription { get => _EnumDescription; set => _EnumDescription = value; }
    }
}
