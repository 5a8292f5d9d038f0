/*
 * Actions for unlisted pages; Undefined is the default zero value.
 */
namespace TorleLor.Editor.Enums.Flyout;

public enum UnlistedPageAction
{
    Undefined,
    ExportPage,
    PreviewPage,
    RestorePage,
    ShowIssuesForPage
}
