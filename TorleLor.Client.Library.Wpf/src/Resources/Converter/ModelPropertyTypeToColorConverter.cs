/*
 * Maps a ModelConfigurationPropertyType to one of four brushes that are set as properties, for
 * one-way bindings. A value that is not of that enum type, or a brush property left null, yields a
 * transparent brush.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.Resources.Converter {
    public class ModelPropertyTypeToColorConverter:IValueConverter {

        public Brush UnsetColor { get; set; }
        public Brush InputColor { get; set; }

        public Brush ConfigColor { get; set; }

        public Brush OutputColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A null value or a value of another type returns Transparent, not UnsetColor;
            // UnsetColor is used only for enum values outside the three named ones.
            if (value is not ModelConfigurationPropertyType type) return Brushes.Transparent;
            var colorBrush= type switch {
                ModelConfigurationPropertyType.Input => InputColor, // Farbe für Input
                ModelConfigurationPropertyType.Configuration => ConfigColor, // Farbe für Config
                ModelConfigurationPropertyType.Output => OutputColor, // Farbe für Output
                _=> UnsetColor, // Standartfarbe
            };
            return colorBrush??Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
