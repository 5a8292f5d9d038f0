/*
 * Action that goes with a function template; Undefined is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum EditorFunctionAction
{
    Undefined,
    AddPreview
}
