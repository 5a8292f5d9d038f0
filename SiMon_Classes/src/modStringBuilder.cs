/*
 * Formats an item's numbered properties, found by name through reflection, as one aligned "name:
 * value" line each.
 */
namespace SiMon_Classes;

using System.Reflection;
using System.Text;

internal static class modStringBuilder
{
    public static string GetFormattedParamValues(IParamName item, string paramNameFormat, int maxParamCount)
    {
        var resultBuilder = new StringBuilder();
        var paramValueFormat = "{0, -20}: {1}";
        var itemType = item.GetType();
        if (itemType is null)
            return "";
        int loopTo = maxParamCount;
        for (int i = 1; i <= loopTo; i++)
        {
            // With format "Param{0}" and maxParamCount 3, the names Param1 to Param3 are tried.
            // Names the type lacks are skipped, and a count below 1 gives an empty string.
            var paramName = string.Format(paramNameFormat, i);
            var property = itemType.GetProperty(paramName);
            if (property is not null)
            {
                object rawValue = property.GetValue(item);
                string paramValue = rawValue is not null ? rawValue.ToString() : "";
                // Null, empty or whitespace values print as "<no value>". The name is left-aligned
                // in 20 columns, e.g. "Param1" followed by 14 spaces and ": 42".
                var formattedParamValue = string.IsNullOrWhiteSpace(paramValue) ? "<no value>" : paramValue;
                resultBuilder.AppendFormat(paramValueFormat, paramName, formattedParamValue).AppendLine();
            }
        }

        return resultBuilder.ToString();
    }
}
