/*
 * Binding converter that turns an ApiStatus into one of the brushes set on its properties.
 * Statuses not listed fall to UnknownColor. A value that is not an ApiStatus, or a status whose
 * brush was never set, yields a transparent brush. ConvertBack throws, so the converter cannot
 * serve two-way bindings.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

using TorleLor.Shared.Enums;

namespace TorleLor.WPF.Resources.Converter;

public class ApiStatusToColorConverter : IValueConverter
{
    public Brush UnknownColor { get; set; }

    public Brush OnlineColor { get; set; }

    public Brush UnhealthyColor { get; set; }

    public Brush OfflineColor { get; set; }

    public Brush DisabledColor { get; set; }

    public Brush TestingColor { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ApiStatus apiStatus) return Brushes.Transparent;

        return apiStatus switch
        {
            ApiStatus.Testing => TestingColor,
            ApiStatus.Online => OnlineColor,
            ApiStatus.Unhealthy => UnhealthyColor,
            ApiStatus.Offline => OfflineColor,
            ApiStatus.Disabled => DisabledColor,
            _ => UnknownColor
        } ?? Brushes.Transparent;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
