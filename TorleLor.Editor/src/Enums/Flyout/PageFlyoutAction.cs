/*
 * Commands in the page flyout, from loading the global configuration to sync checks.
 */
namespace TorleLor.Editor.Enums.Flyout;

public enum PageFlyoutAction
{
    LoadGlobalConfiguration,
    AddPage, 
    ImportPage,
    ExportPage,
    ExportAllPages,
    CheckForIssues,
    CheckForCachesInSync
}
