/*
 * Observable holder of optional fields for one selectable dialog entry: name, description, count,
 * id, a date range and a dated value series.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;

namespace SiMon_Common.Models;
public class GenericDialogSelectable : ObservableObject
{
    public string? Name { get; set; }
    public string? Description { get; set; }
    public int? ItemCount { get; set; }
    public Guid? ID { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    /// <summary>
    /// Each tuple pairs a date with a numeric value; null means no series is attached.
    /// </summary>
    public List<(DateTime ShortDate, double Value)>? ValueDisplayList { get; set; }
}
