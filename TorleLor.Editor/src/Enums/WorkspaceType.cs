/*
 * Says whether the workspace shows the global configuration or a single page.
 */
namespace TorleLor.Editor.Enums;

public enum WorkspaceType
{
    GlobalConfiguration,
    Page
}
