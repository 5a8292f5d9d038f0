/*
 * Immutable holder, set once in the constructor, that ties a macro name to a source and target
 * data-configuration name and a connection ID.
 */
namespace TorleLor.Editor.Models
{
    public class DataKonfigTriggerMacro
    {
        public string SourceDKName { get; }
        public string TargetDKName { get; }
        public Guid ConnectionID { get; }
        public string MacroName { get; }

        public DataKonfigTriggerMacro(string sourceDKName, string targetDKName, Guid connectionID, string macroName)
        {
            SourceDKName = sourceDKName;
            TargetDKName = targetDKName;
            ConnectionID = connectionID;
            MacroName = macroName;
        }
    }
}
