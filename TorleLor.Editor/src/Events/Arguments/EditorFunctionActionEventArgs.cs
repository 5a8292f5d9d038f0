/*
 * Pairs a function template with the action requested for it; both are fixed at construction.
 */
using SiMon_Classes;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Events.Arguments;

public class EditorFunctionActionEventArgs(clsMacroVorlage template, EditorFunctionAction action)
{
    public clsMacroVorlage Template { get; } = template;
    public EditorFunctionAction Action { get; } = action;
}
