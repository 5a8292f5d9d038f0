/*
 * Separates regular macros from trigger macros; Regular is the default.
 */
namespace TorleLor.Editor.Enums;

public enum EditorMacroType
{
    Regular,
    Trigger
}
