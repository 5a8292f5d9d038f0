/*
 * Record that locates a macro by short name, item cache and page. The shorter constructor takes
 * the name from macro.Macro.sName.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Editor.ViewModels;

namespace TorleLor.Editor.Models;

public record MacroLocation(string SName, EditorMacro Macro, EditorItemCache ItemCache, EditorPage Page)
{
    public MacroLocation(EditorMacro macro, EditorPage page, EditorItemCache itemCache)
        : this(macro.Macro.sName, macro, itemCache, page)
    { }
}
