/*
 * Internal result type with no members beyond a parameterless constructor.
 */
namespace TorleLor.Editor.Models;

internal class MacroConnectionAnalysisResult
{
    public MacroConnectionAnalysisResult() { }
}
