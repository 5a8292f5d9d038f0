/*
 * Sections of the analysis view, in declared order from Start to Issues.
 */
namespace TorleLor.Editor.Enums;

public enum AvailableAnalysisSections
{
    Start, Summary, DataKonfigs, Macros, Connections, Issues
}
