/*
 * Writes simulation monitoring results to a single-sheet Excel workbook while reporting progress
 * through a notification. ExportResultsToExcel first writes a configuration block: simulation,
 * configuration, time range and, when present, coordinates. It then lays the assets side by side,
 * each in its own column group, and ExportOneProperty fills one property's header and
 * timestamp/value rows inside that group. Both methods share the layout through the start column
 * and row passed in, so the column arithmetic in the two must stay in step. Failures are caught
 * and reported on the notification instead of being thrown.
 */
using ClosedXML.Excel;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using System;

namespace TorleLor.Client.Library.Utility;

public static class ExcelExportProvider
{
    public static async Task ExportResultsToExcel(AssetPropertyMonitoringResultContainer resultContainer, string filePath, SimulationConfigurationDto simulationConfiguration, FinishedSimulationResult result, INotificationManagerService notificationManagerService)
    {
        // Progress is set to zero before any work so the notification shows at once. The same
        // controller later carries the success or failure message.
        var progressController = notificationManagerService.ShowDeterminedProgress("", "Exporting results to Excel", NotificationArgs.Headerless);
        progressController.UpdateStatus(0);

        try
        {
            using var workbook = new XLWorkbook();
            var worksheet = workbook.AddWorksheet("Asset Monitoring Data");
            List<DateTime> allDates = new();
            // Counts one unit for the configuration block plus one per property. For example, two
            // assets with three and two properties give a total of 6.
            int totalProperties = 1;
            foreach (AssetMonitoringResult model in resultContainer.Assets)
            {
                foreach (PropertyValueCollection property in model.Properties)
                {
                    totalProperties++;
                }
            }
            int assetStartColumn = 1;
            int assetStartRow = 1;
            int exportedProperties = 0;

            worksheet.Row(assetStartRow).AdjustToContents();
            worksheet.Row(assetStartRow + 1).AdjustToContents();
            worksheet.Row(assetStartRow + 2).AdjustToContents();
            worksheet.Row(assetStartRow + 3).AdjustToContents();

            // Five rows cover the four header rows plus one gap row, and coordinates add two more.
            // The asset block therefore begins at row 6 without coordinates or at row 8 with them.
            int rowsForConfig = 5;
            var simNameHeaderCell = worksheet.Cell(assetStartRow, assetStartColumn);
            var simNameCell = worksheet.Cell(assetStartRow, assetStartColumn + 1);
            simNameHeaderCell.Style.Font.Bold = true;
            simNameHeaderCell.Style.Font.FontSize = 15f;
            simNameHeaderCell.Style.Border.SetBottomBorder(XLBorderStyleValues.Thin);
            simNameHeaderCell.Value = "Simulation name";
            simNameCell.Value = simulationConfiguration.Identifier;

            var confNameHeaderCell = worksheet.Cell(assetStartRow + 1, assetStartColumn);
            var confNameCell = worksheet.Cell(assetStartRow + 1, assetStartColumn + 1);
            confNameHeaderCell.Style.Font.Bold = true;
            confNameHeaderCell.Style.Font.FontSize = 13f;
            confNameHeaderCell.Value = "Configuration name";
            confNameCell.Value = result.ConfigurationName;

            var startTimeHeaderCell = worksheet.Cell(assetStartRow + 2, assetStartColumn);
            var startTimeCell = worksheet.Cell(assetStartRow + 2, assetStartColumn + 1);
            startTimeHeaderCell.Style.Font.Bold = true;
            startTimeHeaderCell.Style.Font.FontSize = 12f;
            startTimeHeaderCell.Value = "Start date";
            startTimeCell.Value = result.SimulatedTimeFrom.ToString("yyyy-MM-dd HH:mm:ss");

            var endTimeHeaderCell = worksheet.Cell(assetStartRow + 3, assetStartColumn);
            var endTimeCell = worksheet.Cell(assetStartRow + 3, assetStartColumn + 1);
            endTimeHeaderCell.Style.Font.Bold = true;
            endTimeHeaderCell.Style.Font.FontSize = 12f;
            endTimeHeaderCell.Value = "End date";
            endTimeCell.Value = result.SimulatedTimeTo.ToString("yyyy-MM-dd HH:mm:ss");

            if (result.GeoCoordinate is not null)
            {
                worksheet.Row(assetStartRow + 4).AdjustToContents();
                rowsForConfig += 2;

                var longHeaderCell = worksheet.Cell(assetStartRow + 4, assetStartColumn);
                var longCell = worksheet.Cell(assetStartRow + 4, assetStartColumn + 1);
                longHeaderCell.Style.Font.Bold = true;
                longHeaderCell.Style.Font.FontSize = 12f;
                longHeaderCell.Value = "Longitude";
                longCell.Value = result.GeoCoordinate.Longitude;
                longCell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;

                var latHeaderCell = worksheet.Cell(assetStartRow + 5, assetStartColumn);
                var latCell = worksheet.Cell(assetStartRow + 5, assetStartColumn + 1);
                latHeaderCell.Style.Font.Bold = true;
                latHeaderCell.Style.Font.FontSize = 12f;
                latHeaderCell.Value = "Latitude";
                latCell.Value = result.GeoCoordinate.Latitude;
                latCell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            }

            // Thick border under the last configuration row: row 4 (end date) without coordinates,
            // row 6 (latitude) with them.
            worksheet.Row(rowsForConfig - 1).Style.Border.SetBottomBorder(XLBorderStyleValues.Thick);
            assetStartRow = assetStartRow + rowsForConfig;
            worksheet.Row(assetStartRow).AdjustToContents();
            worksheet.Row(assetStartRow + 1).Style.Border.SetTopBorder(XLBorderStyleValues.Thin);
            // Reports the configuration block as the first finished unit of progress.
            exportedProperties++;
            progressController.UpdateStatus(exportedProperties, totalProperties);
            
            foreach (AssetMonitoringResult asset in resultContainer.Assets)
            {
                worksheet.Cell(assetStartRow, assetStartColumn).Value = "Model Name";
                worksheet.Cell(assetStartRow, assetStartColumn).Style.Font.FontSize = 13f;
                worksheet.Cell(assetStartRow, assetStartColumn).Style.Font.Bold = true;
                worksheet.Cell(assetStartRow, assetStartColumn + 1).Value = asset.DisplayName;

                int count = 0;
                foreach (PropertyValueCollection property in asset.Properties)
                {
                    // Each property is written on the thread pool but awaited before the next
                    // starts. The worksheet and the captured count and progress counters are
                    // therefore never touched from two threads at once.
                    await Task.Run(() =>
                    {
                        ExportOneProperty(
                            worksheet,
                            property,
                            assetStartColumn,
                            assetStartRow,
                            count,
                            columnsPerProperty: 3
                        );
                        exportedProperties++;
                        count++;
                        progressController.UpdateStatus(exportedProperties, totalProperties);
                    });
                }

                // Each property takes three columns, and one extra column separates assets. With
                // two properties, an asset starting at column 1 moves the next asset to column 8
                // and puts the right border on column 7.
                assetStartColumn += asset.Properties.Count * 3 + 1;
                worksheet.Column(assetStartColumn - 1).Style.Border.SetRightBorder(XLBorderStyleValues.Thin);
            }

            // Saving happens only after every asset is written, so any failure earlier means
            // SaveAs is never reached.
            workbook.SaveAs(filePath);
            progressController.SetFinished(true, "Done exporting to Excel");
        }
        catch (Exception e)
        {
            // The exception is reported with the progress reached and then swallowed. The awaiting
            // caller completes normally and can see the failure only through the notification.
            progressController.SetFinished(
                false,
                $"Failed exporting at {progressController.Notification.CurrentProgress} percent with Error: {e.Message}");
        }
    }

    /// <summary>
    /// Lays out one property in its column pair below the asset's title row. Rows +2 to +4 hold the
    /// name, description and unit labels with their values, row +6 holds a Timestamp/Value header,
    /// and each value gets its own row from +7 on.
    /// </summary>
    private static void ExportOneProperty(
        IXLWorksheet worksheet,
        PropertyValueCollection property,
        int assetStartColumn,
        int assetStartRow,
        int count,
        int columnsPerProperty)
    {
        double parsedValue;
        // The property index times the columns per property gives the group offset. With 3 columns
        // and a start of 1, property 0 uses columns 1–2 and property 1 uses 4–5, leaving the third
        // column empty as a spacer.
        int dateTimeColumn = assetStartColumn + count * columnsPerProperty;

        int attributeValueColumn = dateTimeColumn + 1;
        worksheet.Cell(assetStartRow + 2, dateTimeColumn).Value = "Property Name";
        worksheet.Cell(assetStartRow + 2, dateTimeColumn).Style.Font.Bold = true;

        worksheet.Cell(assetStartRow + 3, dateTimeColumn).Value = "Description";
        worksheet.Cell(assetStartRow + 3, dateTimeColumn).Style.Font.Bold = true;

        worksheet.Cell(assetStartRow + 4, dateTimeColumn).Value = "Unit";
        worksheet.Cell(assetStartRow + 4, dateTimeColumn).Style.Font.Bold = true;

        worksheet.Cell(assetStartRow + 2, attributeValueColumn).Value = property.PropertyName;
        worksheet.Cell(assetStartRow + 3, attributeValueColumn).Value = property.Description;
        worksheet.Cell(assetStartRow + 4, attributeValueColumn).Value = property.Unit;

        worksheet.Column(dateTimeColumn).AdjustToContents();
        worksheet.Column(attributeValueColumn).AdjustToContents();

        worksheet.Cell(assetStartRow + 6, dateTimeColumn).Value = "Timestamp";
        worksheet.Cell(assetStartRow + 6, dateTimeColumn).Style.Font.Bold = true;
        worksheet.Cell(assetStartRow + 6, dateTimeColumn).Style.Border.SetBottomBorder(XLBorderStyleValues.Thin);

        worksheet.Cell(assetStartRow + 6, attributeValueColumn).Value = "Value";
        worksheet.Cell(assetStartRow + 6, attributeValueColumn).Style.Font.Bold = true;
        worksheet.Cell(assetStartRow + 6, attributeValueColumn).Style.Border.SetBottomBorder(XLBorderStyleValues.Thin);


        // Values are written in list order with no sorting or gap handling. Timestamps are written
        // as formatted text, not as Excel date values.
        int rows = assetStartRow + 7;
        foreach (PropertyValue value in property.PropertyValues)
        {
            worksheet.Cell(rows, dateTimeColumn).Value = value.Timestamp.ToString("yyyy-MM-dd HH:mm:ss");

            // Only JSON numbers that fit a double are written. Any other value, including strings
            // or objects that are not a JsonElement, leaves the value cell blank while its
            // timestamp is still written.
            if (value.Value is JsonElement jsonElement && jsonElement.ValueKind == JsonValueKind.Number && jsonElement.TryGetDouble(out parsedValue))
            {
                worksheet.Cell(rows, attributeValueColumn).Value = parsedValue;
                worksheet.Cell(rows, attributeValueColumn).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            }

            rows++;
        }
    }
}
