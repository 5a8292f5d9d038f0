/*
 * Immutable record pairing a macro with its editor type; equality compares both values.
 */
using SiMon_Classes;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Models
{
    public record EditorMacro(clsMacro Macro, EditorMacroType MacroType);
}
