using MahApps.Metro.IconPacks;
using TorleLor.Shared.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorleLor.Editor.Converter
{
    public class HistoryActionToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a HistoryEditorAction, including null, shows no icon.
            if (value is not HistoryEditorAction historyAction) return PackIconForkAwesomeKind.None;

            // The action is matched by its integer value, so renumbering HistoryEditorAction
            // silently changes which icon appears.
            return (int)historyAction switch
            {
                1 => PackIconForkAwesomeKind.None,
                2 => (PackIconForkAwesomeKind)272,
                3 => (PackIconForkAwesomeKind)209,
                4 => (PackIconForkAwesomeKind)521,
                5 => (PackIconForkAwesomeKind)194,
                17 => (PackIconForkAwesomeKind)510,
                18 => (PackIconForkAwesomeKind)510,
                9 => (PackIconForkAwesomeKind)272,
                10 => (PackIconForkAwesomeKind)209,
                11 => (PackIconForkAwesomeKind)521,
                12 => (PackIconForkAwesomeKind)194,
                13 => (PackIconForkAwesomeKind)715,
                15 => (PackIconForkAwesomeKind)715,
                16 => (PackIconForkAwesomeKind)440,
                6 => (PackIconForkAwesomeKind)279,
                7 => (PackIconForkAwesomeKind)279,
                8 => (PackIconForkAwesomeKind)279,
                14 => (PackIconForkAwesomeKind)243,
                19 => (PackIconForkAwesomeKind)269,
                _ => PackIconForkAwesomeKind.None,
            };
        }

        /// <summary>
        /// One-way only; a TwoWay binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
