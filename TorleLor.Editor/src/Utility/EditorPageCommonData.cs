/*
 * Holds the shared file names for a page's info, data, functions and variables, plus the extension
 * used for page exports.
 */
namespace TorleLor.Editor.Utility;
public static class EditorPageCommonData
{
    public const string InfoFileName = "info.json";
    public const string DataFileName = "data.json";
    public const string FunctionsFileName = "functions.json";
    public const string VariablesFileName = "variables.json";
    public const string ExportExtension = ".pageexport";
}
