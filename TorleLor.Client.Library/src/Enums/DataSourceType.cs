/*
 * Lists the data source kinds that can be imported. Attributes give each kind its display text,
 * the file extensions it accepts and its dialog icon.
 */
using SiMon_Common.Attributes;
using SiMon_Common.Enums;
using System.ComponentModel;

namespace TorleLor.Client.Library.Enums
{
    public enum DataSourceType
    {
        [Description("Comma separated value file (.csv)")]
        [FileExtensions(".csv")]
        [DialogIcon(DialogIconKind.FileTextOutline)]
        CSV,

        [Description("Spreadsheet file (e.g. excel, ods)")]
        [FileExtensions(".xls", ".xlsx", ".ods")]
        [DialogIcon(DialogIconKind.FileSpreadsheetOutline)]
        Spreadsheet
    }
}
