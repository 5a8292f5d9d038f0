/*
 * Normalises a workflow group name for display: it is trimmed, lowercased with the current culture
 * and given a capital first letter, so "  POWER plants " shows as "Power plants". Non-strings and
 * blank or whitespace-only text become "No group". ConvertBack throws.
 */
using System.Globalization;
using System.Windows.Data;

namespace TorleLor.WPF.Resources.Converter;

public class WorkflowGroupConverter : IValueConverter
{
    #region Private fields
    private const string _DefaultGroup = "No group";
    #endregion

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string group) return _DefaultGroup;

        var trimmedGroup = group?.Trim();
        if (string.IsNullOrWhiteSpace(trimmedGroup)) return _DefaultGroup;

        var lowerGroup = trimmedGroup.ToLower();
        var firstChar = lowerGroup[0];
        var upperFirstChar = char.ToUpper(firstChar);
        var remaining = lowerGroup[1..];

        return $"{upperFirstChar}{remaining}";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
