/*
 * Renders a consumption plan as a read-only table. Setting the ConsumptionPlan dependency property
 * runs the change callback, which passes a non-null plan to UpdateControl. That method picks a
 * builder by plan type and shows a plain message when no builder applies. For weekly 24-hour
 * plans, BuildWeekly24HourGrid lays out a header row of day names and a header column of hour
 * ranges. BuildWeekly24HourPlan then fills one cell per day and hour and replaces Content with the
 * grid. The extension class supplies the text blocks, header containers and margins that both
 * builders use.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using TorleLor.Contracts.Simulation.Models.ConsumptionPlan;
using TorleLor.Shared.Enums;
using TorleLor.Utility;

namespace TorleLor.WPF.Controls;

public class ConsumptionPlanControl : UserControl
{
    public ConsumptionPlanControl()
    {

    }

    #region Weekday Consumption Plan Control
    /// <summary>
    /// Generates and displays a grid representing a weekly 24-hour consumption plan based on the provided configuration. 
    /// </summary>
    bool BuildWeekly24HourPlan(IConsumptionPlan plan)
    { 
        #region Create background for header cells
        // FindResource throws if the key is not found anywhere in the resource lookup chain, so
        // the MahApps theme resources must be loaded before a plan is set. The same brush colours
        // both the headers and the value cells.
        var cellBackground = (SolidColorBrush)FindResource("MahApps.Brushes.Dark1");
        #endregion

        #region Create grid matching 24 hours per day of week
        var grid = BuildWeekly24HourGrid(cellBackground);
        #endregion

        #region Populate times and values (cells) based on configuration
        // The day index i must match the column used for that day's header in
        // BuildWeekly24HourGrid, which enumerates DateTimeUtility.Week.Days in the same order.
        foreach (var (day, i) in DateTimeUtility.Week.Days.Select((x, index) => (x, index)))
        {
            for (var j = 0; j < 24; j++)
            {
                // Each cell samples the plan at the day value plus j hours, e.g. j = 13 asks for
                // the value at day + 13:00.
                var current = day.AddHours(j);
                var value = plan.GetValue(current);

                // Rounded to four decimals with the default midpoint rule and formatted with the
                // current culture, e.g. 0.123456 shows as 0.1235.
                var cell = Math.Round(value, 4).ToString()
                                                .ToTextBlock()
                                                .AsCell();
                cell.Background = cellBackground;

                // Offset by one because column 0 holds the hour labels and row 0 holds the day
                // names.
                Grid.SetColumn(cell, i+1);
                Grid.SetRow(cell, j+1);

                grid.Children.Add(cell);
            }
        }
        #endregion

        #region Replace visual with grid
        // Replacing Content drops any grid or message shown for a previous plan.
        Content = grid;
        #endregion

        // Reaching this point always reports success, and UpdateControl shows the fallback message
        // only for other plan types.
        return true;
    }
    
    /// <summary>
    /// Constructs a grid layout representing a 24-hour schedule for a week, with header cells 
    /// populated with a specified background color.
    /// </summary>
    /// <param name="cellBackground">The background color for the grid cells.</param>
    /// <returns>A <see cref="Grid"/> instance configured for a 24-hour weekly 
    /// schedule.</returns>
    static Grid BuildWeekly24HourGrid(SolidColorBrush cellBackground)
    {
        #region Create root grid
        var grid = new Grid();

        #region Create columns and rows
        // Column 0 sizes to the widest hour label. Row 0 is the header row, and its star height
        // makes it share space equally with the 24 hour rows.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

        foreach (var (day, index) in DateTimeUtility.Week.Days.Select((x, index) => (x, index)))
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Day headers are never given a row, so they stay in row 0 by default.
            var column = day.ToDayOfWeekTextBlock()
                            .AsHeader(true);
            column.Background = cellBackground;

            Grid.SetColumn(column, index + 1);
            grid.Children.Add(column);
        }
        #endregion

        #region Create rows representing hours
        for (var hour = 0; hour < 24; hour++)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Hour labels use the int overload and are never given a column, so they stay in
            // column 0 by default.
            var row = hour.ToCurrentHourTextBlock()
                          .AsHeader(false);
            row.Background = cellBackground;

            Grid.SetRow(row, hour + 1);
            grid.Children.Add(row);
        }
        #endregion
        #endregion

        return grid;
    }
    #endregion

    #region Properties
    public IConsumptionPlan ConsumptionPlan
    {
        get => (IConsumptionPlan)GetValue(ConsumptionPlanProperty);
        set => SetValue(ConsumptionPlanProperty, value);
    }

    static void ConsumptionPlanPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // A null new value fails the type test, so clearing the property leaves the previous
        // content on screen.
        if (d is ConsumptionPlanControl control 
            && e.NewValue is IConsumptionPlan plan)
        {
            control.UpdateControl(plan);
        }
    }

    public static readonly DependencyProperty ConsumptionPlanProperty =
        DependencyProperty.Register(nameof(ConsumptionPlan), typeof(IConsumptionPlan), typeof(ConsumptionPlanControl), new PropertyMetadata(null, ConsumptionPlanPropertyChanged));
    #endregion

    #region Private methods
    void UpdateControl(IConsumptionPlan plan)
    {
        // Only Weekly24Hours has a builder; every other type yields false and leads to the message
        // below.
        var result = plan.Type switch
        {
            ConsumptionPlanBaseType.Weekly24Hours => BuildWeekly24HourPlan(plan),
            _ => false
        };

        if (result == true) return;

        Content = "Unsupported consumption plan";
    }
    #endregion
}

#region Extensions
public static class ConsumptionPlanControlExtensions
{
    #region Creating header controls
    /// <summary>
    /// Formats the hour number, so 23 becomes 23:00 - 24:00, whereas the DateTime overload below
    /// wraps to 00:00 instead.
    /// </summary>
    public static TextBlock ToCurrentHourTextBlock(this int hour) => $"{hour:00}:00 - {hour + 1:00}:00".ToTextBlock();
    
    public static TextBlock ToCurrentHourTextBlock(this DateTime dateTime) => $"{dateTime:HH:mm} - {dateTime.AddHours(1):HH:mm}".ToTextBlock();

    public static TextBlock ToDayOfWeekTextBlock(this DateTime dateTime) => dateTime.DayOfWeek.ToString().ToTextBlock();

    public static TextBlock ToTextBlock(this string text) => new TextBlock { Text = text };
    #endregion

    #region Header Space and Cell Margins
    private static readonly Thickness _TopHeaderThickness = new Thickness(1, 1, 1, 3);
    private static readonly Thickness _LeftHeaderThickness = new Thickness(1, 1, 5, 1);
    private static readonly Thickness _CellThickness = new Thickness(1);

    /// <summary>
    /// Wraps the text block in a stretching grid so a background set on the container fills the
    /// whole header cell. Top headers get a thicker bottom margin (3), and left headers a wider
    /// right margin (5).
    /// </summary>
    public static Grid AsHeader(this TextBlock textBlock, bool top = true) 
    {
        textBlock.FontWeight = FontWeights.Bold;
        textBlock.HorizontalAlignment = HorizontalAlignment.Center;

        var container = new Grid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = top ? _TopHeaderThickness : _LeftHeaderThickness
        };
        container.Children.Add(textBlock);

        return container;
    }

    public static TextBlock AsCell(this TextBlock textBlock)
    {
        textBlock.Margin = _CellThickness;

        return textBlock;
    }
    #endregion
}
#endregion
