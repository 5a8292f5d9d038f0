/*
 * Actions that can be requested for a single page; Undefined is the default zero value.
 */
namespace TorleLor.Editor.Enums.Flyout;

public enum PageAction
{
    Undefined,
    ActivateAllPageMacros,
    AnalysePage,
    SetExecutionOrder,
    ClearPage,
    DeactivateAllPageMacros,
    ExportPage,
    RemovePage,
    ShowIssuesForPage,
    UpdatePageProperties
}
