/*
 * Converts a HistoryEditorAction into the second icon shown for a history entry, for one-way
 * bindings only, since ConvertBack always throws.
 */
using MahApps.Metro.IconPacks;
using TorleLor.Shared.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorleLor.Editor.Converter
{
    public class HistoryActionToSecondIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-HistoryEditorAction value gets no icon instead of an error.
            if (value is not HistoryEditorAction historyAction) return PackIconForkAwesomeKind.None;

            // The switch uses the enum's underlying integer. Values 2 to 8, 17 and 18 give one raw
            // icon kind, and 9 to 13 and 15 give another. Values 1, 14, 16, 19 and any other
            // number give None. For example, an action with value 12 yields kind 478 and one with
            // value 14 yields None.
            return (int)historyAction switch
            {
                1 => PackIconForkAwesomeKind.None,
                2 => (PackIconForkAwesomeKind)542,
                3 => (PackIconForkAwesomeKind)542,
                4 => (PackIconForkAwesomeKind)542,
                5 => (PackIconForkAwesomeKind)542,
                17 => (PackIconForkAwesomeKind)542,
                18 => (PackIconForkAwesomeKind)542,
                9 => (PackIconForkAwesomeKind)478,
                10 => (PackIconForkAwesomeKind)478,
                11 => (PackIconForkAwesomeKind)478,
                12 => (PackIconForkAwesomeKind)478,
                13 => (PackIconForkAwesomeKind)478,
                15 => (PackIconForkAwesomeKind)478,
                16 => PackIconForkAwesomeKind.None,
                6 => (PackIconForkAwesomeKind)542,
                7 => (PackIconForkAwesomeKind)542,
                8 => (PackIconForkAwesomeKind)542,
                14 => PackIconForkAwesomeKind.None,
                19 => PackIconForkAwesomeKind.None,
                _ => PackIconForkAwesomeKind.None,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
