/*
 * Maps history actions to ForkAwesome icon kinds for a WPF binding, so a history list can show an
 * icon for each entry. Convert checks the value's type, then picks the icon with a single switch.
 * Converting back is not supported.
 */
using MahApps.Metro.IconPacks;
using TorleLor.Shared.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorleLor.Editor.Converter
{
    /// <summary>
    /// Holds no state, so one instance can serve any number of bindings.
    /// </summary>
    public class HistoryActionToIconConverter : IValueConverter
    {
        /// <summary>
        /// The result depends only on value; targetType, parameter and culture are never read.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a HistoryEditorAction, including null, shows no icon.
            if (value is not HistoryEditorAction historyAction) return PackIconForkAwesomeKind.None;

            // Added and removed actions on the same kind of item cast the same number, so the icon
            // shows the item kind, not the direction; for example AddedVariable and
            // RemovedVariable both give kind 209. Any value with no case of its own, such as an
            // integer cast to the enum, falls to None.
            return historyAction switch
            {
                HistoryEditorAction.Unknown => PackIconForkAwesomeKind.None,
                HistoryEditorAction.AddedFunction => (PackIconForkAwesomeKind)272,
                HistoryEditorAction.AddedVariable => (PackIconForkAwesomeKind)209,
                HistoryEditorAction.AddedAnnotation => (PackIconForkAwesomeKind)521,
                HistoryEditorAction.AddedConnection => (PackIconForkAwesomeKind)194,
                HistoryEditorAction.CopyAndPaste => (PackIconForkAwesomeKind)510,
                HistoryEditorAction.CutAndPaste => (PackIconForkAwesomeKind)510,
                HistoryEditorAction.RemovedFunction => (PackIconForkAwesomeKind)272,
                HistoryEditorAction.RemovedVariable => (PackIconForkAwesomeKind)209,
                HistoryEditorAction.RemovedAnnotation => (PackIconForkAwesomeKind)521,
                HistoryEditorAction.RemovedConnection => (PackIconForkAwesomeKind)194,
                HistoryEditorAction.RemovedMultipleItemsInSelection => (PackIconForkAwesomeKind)715,
                HistoryEditorAction.RemovedMultipleItemsByClearingAll => (PackIconForkAwesomeKind)715,
                HistoryEditorAction.MovedItemsByDragging => (PackIconForkAwesomeKind)440,
                HistoryEditorAction.AddedMultipleItems => (PackIconForkAwesomeKind)279,
                HistoryEditorAction.AddedMultipleItemsDuringInitialisation => (PackIconForkAwesomeKind)279,
                HistoryEditorAction.AddedMultipleConnectionsDuringInitialisation => (PackIconForkAwesomeKind)279,
                HistoryEditorAction.RemovedMultipleItemsByErasing => (PackIconForkAwesomeKind)243,
                HistoryEditorAction.Save => (PackIconForkAwesomeKind)269,
                _ => PackIconForkAwesomeKind.None,
            };
        }

        /// <summary>
        /// One-way only; a TwoWay binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Thrown on every call, whatever the value or target type.
            throw new NotSupportedException();
        }
    }
}
