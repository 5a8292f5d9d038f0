/*
 * Lists the configuration problems the editor can report. Each member carries a short Description
 * for display and a longer DetailDescription that explains the problem.
 */
using System.ComponentModel;
using SiMon_Common.Attributes;
using TorleLor.Editor.Extensions;

namespace TorleLor.Editor.Enums;

public enum ConfigurationIssueType
{
    /// <summary>
    /// DescriptionAttribute is written in full here. It is the same System.ComponentModel attribute
    /// that other files write as Description.
    /// </summary>
    [DescriptionAttribute("Datakonfig already exists"), DetailDescription("A datakonfig with the same id already exists")] 
    DataKonfigExists,
    
    [DescriptionAttribute("Required input is missing connection"), DetailDescription("A editor element is configured to always have a connection when it is placed and it is missing this connection")] 
    RequiredInputMissingConnection,
    
    [DescriptionAttribute("Same item instance on the same page"), DetailDescription("Some items on the editor were found to have multiple instance with identical data")] 
    SameMacroInstanceOnSamePage,
    
    [DescriptionAttribute("Variable has missing input/outputs"), DetailDescription("A variable was successfully placed, but is missing its input/outputs")] 
    DataKonfigHasMissingIOs
}
