/*
 * Builds SNames for template macros and for trigger macros between two DKs, and checks which kind
 * a given SName is.
 */
using SiMon_Classes;

namespace TorleLor.Editor.Interfaces;

public interface IEditorMacroSNameGenerator
{
    string GenerateEditorMacroSName(clsMacroVorlage template);
    string GenerateTriggerMacroSName(string sourceDK, string targetDK);

    bool IsEditorMacroSName(string sname);
    bool IsEditorRegularMacroSName(string sname);
    bool IsEditorTriggerMacroSName(string sname);
}
