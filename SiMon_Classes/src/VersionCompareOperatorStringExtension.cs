/*
 * Maps operator texts to VersionCompareOperator values and compares System.Version values field by
 * field. Enum constants carry their texts in a VersionOperatorAttribute. The texts from all
 * constants are gathered into one lookup table, built once on first use. GetVersionCompareOperator
 * turns a text into its constant by looking it up in that table. The Is* helpers each compare two
 * versions over a given number of leading fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SiMon_Classes
{
    public class VersionOperatorAttribute : Attribute
    {
        public readonly string[] Operators;
        /// <summary>
        /// This constructor is private, so code that applies the attribute always goes through the
        /// params constructor; this one leaves Operators empty.
        /// </summary>
        VersionOperatorAttribute() : base()
        {
            this.Operators = new string[] {};
        }

        public VersionOperatorAttribute(params string[] operators)
        {
            this.Operators = new string[] {};
            // Applying the attribute with no arguments gives an empty params array. An explicit
            // null is stored as null, which the table builder skips.
            this.Operators = operators;
        }

    }

    public static class VersionCompareOperatorStringExtension
    {
        /// <summary>
        /// Built on first use and then reused; a duplicate operator text across enum members makes
        /// Dictionary.Add throw at that point.
        /// </summary>
        private static readonly System.Lazy<Dictionary<string, VersionCompareOperator>> _OperatorTable = new System.Lazy<Dictionary<string, VersionCompareOperator>>(CreateOperatorDictionary);

        private static Dictionary<string, VersionCompareOperator> CreateOperatorDictionary()
        {
            var operatorTable = new Dictionary<string, VersionCompareOperator>();
            // Every constant of the enum is visited in declaration order, and each of its texts
            // becomes a key pointing back to it.
            foreach (VersionCompareOperator compareOperator in Enum.GetValues(typeof(VersionCompareOperator)).OfType<VersionCompareOperator>())
            {
                var stringRepresentation = GetVersionOperator(compareOperator);
                if (stringRepresentation == null || stringRepresentation.Length == 0)
                    continue;

                foreach (string versionOperator in stringRepresentation)
                {
                    // The dictionary uses its default comparer, so a lookup must match the text
                    // exactly, including case and surrounding whitespace.
                    operatorTable.Add(versionOperator, compareOperator);
                }
            }

            return operatorTable;
        }

        /// <summary>
        /// The constant must be a defined member name, because its field is looked up through
        /// ToString().
        /// </summary>
        public static string[] GetVersionOperator(Enum EnumConstant)
        {
            // Only the first VersionOperator attribute of the constant is used; constants without
            // one give an empty array and are skipped in the table.
            VersionOperatorAttribute[] attributes = EnumConstant.GetType().GetField(EnumConstant.ToString()).GetCustomAttributes(typeof(VersionOperatorAttribute), false).OfType<VersionOperatorAttribute>().ToArray();
            var operators = new string[] {};

            return attributes.Length > 0 ? attributes[0].Operators : operators;
        }

        public static VersionCompareOperator? GetVersionCompareOperator(string operatorValue)
        {
            
            if (string.IsNullOrWhiteSpace(operatorValue))
                return null;

            var table = _OperatorTable.Value;
            if(table == null)
                return null;

            // Unknown texts give null instead of throwing, just like empty or whitespace input.
            if (!table.TryGetValue(operatorValue, out var outputValue))
                return null;
            return outputValue;
        }

        
        /// <summary>
        /// Each helper maps the sign of CompareVersions to one relation. For example,
        /// IsLessThan(1.2.3, 1.3.0, 2) is true, because the minor fields 2 and 3 decide the result.
        /// </summary>
        public static bool IsEqualTo(Version v1, Version v2, int significantParts)
        {
            return CompareVersions(v1, v2, significantParts) == 0;
        }

        public static bool IsNotEqualTo(Version v1, Version v2, int significantParts)
        {
            return CompareVersions(v1, v2, significantParts) != 0;
        }

        public static bool IsLessOrEqualThan(Version v1, Version v2, int significantParts)
        {
            return CompareVersions(v1, v2, significantParts) <= 0;
        }

        public static bool IsLessThan(Version v1, Version v2, int significantParts)
        {
            return CompareVersions(v1, v2, significantParts) < 0;
        }

        public static bool IsGreaterThan(Version v1, Version v2, int significantParts)
        {
            return CompareVersions(v1, v2, significantParts) > 0;
        }

        public static bool IsGreaterOrEqualThan(Version v1, Version v2, int significantParts)
        {
            return CompareVersions(v1, v2, significantParts) >= 0;
        }

        /// <summary>
        /// Only the first significantParts fields are compared, from Major down to Revision; e.g.
        /// 1.2.3 and 1.2.9 are equal with 2 parts and differ with 3. With zero or fewer parts every
        /// pair counts as equal.
        /// </summary>
        private static int CompareVersions(Version v1, Version v2, int significantParts) 
        {
            if (significantParts >= 1 && v1.Major != v2.Major)
                return v1.Major > v2.Major ? 1 : -1;

            if (significantParts >= 2 && v1.Minor != v2.Minor)
                return v1.Minor > v2.Minor ? 1 : -1;

            // Build and Revision are -1 when a Version was created without them. So 1.2 and 1.2.0
            // differ when 3 parts are compared, since -1 is less than 0.
            if (significantParts >= 3 && v1.Build != v2.Build)
                return v1.Build > v2.Build ? 1 : -1;
            
            if (significantParts >= 4 && v1.Revision != v2.Revision)
                return v1.Revision > v2.Revision ? 1 : -1;

            return 0;
        }
    }
}
