/*
 * Converts a landing page tile type to the AppIcons icon kind for data sources, models or
 * definitions. Any other tile type, or a value of another type, gives
 * PackIconForkAwesomeKind.None, so no icon is chosen. ConvertBack throws.
 */
using System.Globalization;
using System.Windows.Data;

using MahApps.Metro.IconPacks;

using TorleLor.Client.Library.Models;

namespace TorleLor.WPF.Resources.Converter;

public class TileTypeToIconKindConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not LandingPageTileType type) return PackIconForkAwesomeKind.None;

        return type switch
        {
            LandingPageTileType.DataSource => AppIcons.DataSources,
            LandingPageTileType.Model => AppIcons.Models,
            LandingPageTileType.Definition => AppIcons.Definitions,
            _ => PackIconForkAwesomeKind.None
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
