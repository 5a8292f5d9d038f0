using System.ComponentModel;

namespace TorleLor.Shared.Enums;

/// <summary>
///     Enumeration of access rights of consumption model properties
/// </summary>
public enum ModelConfigurationPropertyType
{
    /// <summary>
    /// The numbers are fixed explicitly. The Description for Configuration is the shorter label
    /// "Config".
    /// </summary>
    [Description("Unset")] Unset = 0,
    [Description("Input")] Input = 1,
    [Description("Config")] Configuration = 2,
    [Description("Output")] Output = 3
}
