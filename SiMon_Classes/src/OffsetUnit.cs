using System.ComponentModel;

namespace SiMon_Classes;

/// <summary>
/// Gibt die Einheit (Minuten, Stunden, Tage, Monate, Jahre) zur Verschiebung des Zeitindex seit letztem Aufruf der Formel an.
/// </summary>
public enum OffsetUnit
{
    [Description("Minuten")]
    Minutes,
    [Description("Stunden")]
    Hours,
    [Description("Tage")]
    Days,
    [Description("Monate")]
    Months,
    [Description("Jahre")]
    Years
}
