using System.Data;

namespace SiMon_Common.Utility.Csv;

/// <summary>
/// The first rows of a CSV file as a table of text cells, one column per file column in file
/// order, so a column's index is also its index in the file.
/// </summary>
public class CsvPreview(DataTable dataTable)
{
    public DataTable DataTable { get; } = dataTable;
}
