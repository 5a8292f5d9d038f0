/*
 * Binding converter that colours a ModelConfigurationPropertyType with the Input, Config or Output
 * brush, and any other value of that enum with UnsetColor. A non-enum input or a brush left null
 * gives a transparent brush. ConvertBack throws, so only source-to-target bindings work.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

using TorleLor.Shared.Enums;

namespace TorleLor.WPF.Resources.Converter;

public class ModelPropertyTypeToColorConverter : IValueConverter
{
    public Brush UnsetColor { get; set; }

    public Brush InputColor { get; set; }

    public Brush ConfigColor { get; set; }

    public Brush OutputColor { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ModelConfigurationPropertyType type) return Brushes.Transparent;

        return type switch
        {
            ModelConfigurationPropertyType.Input => InputColor,
            ModelConfigurationPropertyType.Config => ConfigColor,
            ModelConfigurationPropertyType.Output => OutputColor,
            _ => UnsetColor
        } ?? Brushes.Transparent;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
