/*
 * Analyses the current configuration, returns its issues, builds macros, datakonfigs and trigger
 * macro data from it, and updates it for compatibility.
 */
using SiMon_Classes;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces;

public interface IEditorResultEvaluator
{
    void AnalyseCurrentConfig();
    List<ConfigurationIssue> GetIssues();
    List<clsMacro> CreateAllMacros();
    List<clsDataKonfig> CreateDataKonfigs();
    List<clsMacro> CreateRegularMacroInstances();
    List<clsMacro> CreateCustomTriggerMacros();
    List<DataKonfigTriggerMacro> CreateCustomTriggerMacroData();
    void UpdateForCompatibility();
}
