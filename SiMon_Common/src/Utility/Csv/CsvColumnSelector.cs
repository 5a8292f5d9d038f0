/*
 * Holds one CSV column's index, name, data type and sample value, plus a selection flag that alone
 * raises property-change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_Common.Utility.Csv;

public partial class CsvColumnSelector : ObservableObject
{
    [ObservableProperty] private bool _IsSelected = false;

    public Type DataType { get; set; }
    public int ColumnIndex { get; set; } = -1;
    public string ColumnName { get; set; } = string.Empty;
    public string PreviewColumnValue { get; set; } = string.Empty;
}
