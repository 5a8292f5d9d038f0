/*
 * Sections of the workspace settings; None is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum WorkspaceSetting
{
    None, Overview, Display, Behaviour, AnalyseCache, Layers
}
