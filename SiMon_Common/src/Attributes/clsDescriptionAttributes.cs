/*
 * Attributes placed on enum members carry a longer description, a set of file extensions, a
 * display name or a dialog icon kind. Each comes with an extension method on Enum that reads it
 * through the shared GetAttributeValue or GetAttributeValues helpers and supplies a fallback where
 * one applies.
 */
using SiMon_Common.Enums;
using SiMon_Common.Extensions;

namespace SiMon_Common.Attributes;

[AttributeUsage(AttributeTargets.All)]
public class DetailDescriptionAttribute(string description) : Attribute
{
    public string Description { get; } = description;
}

public static class DetailDescriptionAttributeExtensions
{
    public static string GetDetailDescription(this Enum enumeration, string defaultValue = "")
    {
        // The trailing ?? also turns a null result from the helper into defaultValue, so callers
        // never receive null.
        return enumeration.GetAttributeValue<DetailDescriptionAttribute, string>(x => x.Description, defaultValue) ?? defaultValue;
    }
}

[AttributeUsage(AttributeTargets.All)]
public class FileExtensionsAttribute(params string[] extensions) : Attribute
{
    /// <summary>
    /// Collecting into a HashSet drops repeated extensions, compared case-sensitively by the
    /// default string comparer.
    /// </summary>
    public HashSet<string> FileExtensions { get; } = [.. extensions];
}

public static class FileExtensionsAttributeExtensions
{
    public static IEnumerable<string> GetFileExtensions(this Enum enumeration)
    {
        return enumeration.GetAttributeValues<FileExtensionsAttribute, string>(x => x.FileExtensions);
    }

}

#region EnumDisplayName

/// <summary>
/// Restricted to fields, which is the form enum members take under reflection.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
{
    public EnumDisplayNameAttribute() : base() { }

    public EnumDisplayNameAttribute(string displayName) : base(displayName) { }
}

public static class EnumDisplayNameAttributeExtensions
{
    public static string GetDisplayName(this Enum enumeration, string defaultValue = "")
    {
        return enumeration.GetAttributeValue<EnumDisplayNameAttribute, string>(x => x.DisplayName, defaultValue) ?? defaultValue;
    }
}

#endregion

#region DialogIconKind

[AttributeUsage(AttributeTargets.Field)]
public class DialogIconAttribute : Attribute
{
    public DialogIconAttribute(DialogIconKind kind) => Kind = kind;

    public DialogIconKind Kind { get; set; }
}

public static class DialogIconAttributeExtensions
{
    public static DialogIconKind GetIconKind(this Enum enumeration)
    {
        // Members without DialogIconAttribute fall back to DialogIconKind.None.
        return enumeration.GetAttributeValue<DialogIconAttribute, DialogIconKind>(x => x.Kind, DialogIconKind.None);
    }
}

#endregion
