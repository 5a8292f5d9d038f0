/*
 * Compile-time character limits for issue texts, item descriptions and macro names and IO fields;
 * all eight are 255.
 */
namespace TorleLor.Shared.Constants;

/// <summary>
///     Maximum lengths of the stored text columns
/// </summary>
public static class CharLengths
{
    /// <summary>
    /// Being const, each value is copied into referencing assemblies when they compile.
    /// </summary>
    public const int IssueNameMaxLength = 255;
    public const int IssueDescriptionMaxLength = 255;
    public const int IssueHintMaxLength = 255;
    public const int ItemDescriptionMaxLength = 255;
    public const int MacroNameMaxLength = 255;
    public const int MacroIONameMaxLength = 255;
    public const int MacroIOHeaderMaxLength = 255;
    public const int MacroIOFixValueMaxLength = 255;
}
