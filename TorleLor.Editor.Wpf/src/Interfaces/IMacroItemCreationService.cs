/*
 * Contract for building a workspace MacroItem from a clsMacroVorlage template.
 */
using SiMon_Classes;
using TorleLor.Editor.Controls.Workspace;

namespace TorleLor.Editor.Interfaces;

public interface IMacroItemCreationService
{
    MacroItem Create(clsMacroVorlage template);
}
