/*
 * Pairs a datakonfig, exposed as Variable, with the action requested for it.
 */
using SiMon_Classes;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Events.Arguments;

public class EditorVariableActionEventArgs(clsDataKonfig datakonfig, EditorVariableAction action)
{
    public clsDataKonfig Variable { get; } = datakonfig;
    public EditorVariableAction Action { get; } = action;
}
