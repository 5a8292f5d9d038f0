using System.Data;
using ClosedXML.Excel;
using SiMon_Common.Services.Notifications;

namespace TorleLor.Client.Library.Utility;

public static class ExcelImportProvider
{
    /// <summary>
    /// Parses an excel file to the internal <see cref="DataTable"/> format, so that the data can be processed by the application,
    /// </summary>
    /// <param name="excelFilePath">Path to the target excel file</param>
    /// <param name="controller">Optional Progress Notification Controller of the application</param>
    /// <remarks>This is an ASYNCHRONOus method. If you wish to use it synchronously, please use the <see cref="ReadExcelFile(string, DeterminedProgressNotificationController?)"/> method instead.</remarks>
    public static async Task<DataTable> ReadExcelFileAsync(string excelFilePath, DeterminedProgressNotificationController? controller)
    {
        // Runs the synchronous reader on a worker thread so the caller is not blocked while the
        // file is parsed.
        return await Task.Run(() => ReadExcelFile(excelFilePath, controller));
    }

    /// <summary>
    /// Parses an excel file to the internal <see cref="DataTable"/> format, so that the data can be processed by the application
    /// </summary>
    /// <param name="excelFilePath">Path to the target excel file</param>
    /// <param name="controller">Optional Progress Notification Controller of the application</param>
    public static DataTable ReadExcelFile(string excelFilePath, DeterminedProgressNotificationController? controller)
    {
        using var excelWorkbook = new XLWorkbook(excelFilePath);

        // Only the first worksheet is read.
        var excelWorksheet = excelWorkbook.Worksheet(1);
        DataTable returntable = new DataTable();

        bool firstRow = true;
        int progress = 0;
        var rows = excelWorksheet.Rows();
        int total = rows.Count();

        // Finds the leftmost used column over all rows, so every data row is read from the same
        // starting column.
        int minColumn = int.MaxValue;
        foreach (var row in rows)
        {
            var firstCell = row.FirstCellUsed();
            if (firstCell is null)
                continue;

            var column = firstCell.Address.ColumnNumber;

            if (minColumn > column)
            {
                minColumn = column;
            }
        }

        // The first row, even if empty, supplies the column headers; every later row is data.
        foreach (var dataRow in rows)
        {
            progress++;

            if (firstRow)
            {
                var headerLastCell = dataRow.LastCellUsed();
                IEnumerable<IXLCell> headerCells = headerLastCell is null
                    ? Enumerable.Empty<IXLCell>()
                    : dataRow.Cells(minColumn, headerLastCell.Address.ColumnNumber);
                foreach (var cell in headerCells)
                {

                    // Header cells are read as text, so a numeric heading becomes its string form.
                    var headerName = cell.Value.ToString();
                    if (returntable.Columns.Contains(headerName))
                        returntable.Columns.Add();
                    else
                        returntable.Columns.Add(headerName);
                    
                }
                firstRow = false;
            }
            else
            {
                // Rows with no used cell are skipped, keeping empty rows out of the table.
                var lastCell = dataRow.LastCellUsed();

                // Somehow the last row is always empty....
                if (lastCell is null)
                {
                    controller?.UpdateStatus(progress, total);
                    continue;
                }

                int lastColumn = lastCell.Address.ColumnNumber;

                // Cells are read from the shared leftmost column up to this row's last used one,
                // so rows can differ in length.
                var notNullCells = dataRow.Cells(minColumn, lastColumn);

                List<object> notNullData= new();
                foreach (var cell in notNullCells)
                    notNullData.Add(cell.Value.ToString());

                // Adds unnamed columns when a row is wider than the headers, e.g. five values
                // against three headers adds two.
                if (returntable.Columns.Count < notNullData.Count)
                {
                    List<DataColumn> dataColumns = new List<DataColumn>();
                    for (int i = 0; i < notNullData.Count - returntable.Columns.Count; i++)
                        dataColumns.Add(new DataColumn());

                    returntable.Columns.AddRange(dataColumns.ToArray());
                }

                returntable.Rows.Add(notNullData.ToArray());
            }

            // Counts skipped rows too, so progress reaches the total even when empty rows were
            // dropped.
            controller?.UpdateStatus(progress, total);
        }

        return returntable;

    }
}
