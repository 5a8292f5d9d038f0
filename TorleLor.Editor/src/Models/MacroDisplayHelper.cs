/*
 * Observable display model for a macro holding bindable names, code, the macro and template
 * objects, and flags for their existence and activity. The strings start empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;

namespace TorleLor.Editor.Models;

public partial class MacroDisplayHelper : ItemDisplayHelper
{
    [ObservableProperty]
    string _SName = string.Empty;

    [ObservableProperty]
    string _TemplateSName = string.Empty;

    [ObservableProperty]
    string _Code = string.Empty;

    [ObservableProperty]
    clsMacro? _Macro;

    [ObservableProperty]
    clsMacroVorlage? _Template;

    [ObservableProperty]
    bool _MacroExists;

    [ObservableProperty]
    bool _MacroTemplateExists;

    [ObservableProperty]
    bool _IsActive;

    public MacroDisplayHelper() { }
}
