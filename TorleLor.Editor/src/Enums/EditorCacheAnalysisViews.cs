/*
 * Views of the editor cache analysis, each labelled by its Description. DKs is shown as Variables
 * and Macros is shown as Models.
 */
using System.ComponentModel;

namespace TorleLor.Editor.Enums;

public enum EditorCacheAnalysisViews
{
    [Description("About")]
    About,
    [Description("Variables")]
    DKs,
    [Description("Models")]
    Macros,
    [Description("Connections")]
    Connections,
    [Description("Cache content")]
    CacheContent,
    [Description("Issues")]
    Issues,
    [Description("Fixable issues")]
    FixableIssues
}
