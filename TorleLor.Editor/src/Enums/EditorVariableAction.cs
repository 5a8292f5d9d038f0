/*
 * Action that goes with a variable; Undefined is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum EditorVariableAction
{
    Undefined,
    AddVariable
}
