/*
 * Reads values from attributes placed on enum members. The attribute extensions in
 * SiMon_Common.Attributes build on GetAttributeValue and GetAttributeValues.
 */
using System.ComponentModel;
using System.Reflection;

namespace SiMon_Common.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// Returns the value selected from the first attribute of type TAttribute on the enum member,
    /// or defaultValue when the member carries no such attribute (or the value has no named
    /// member).
    /// </summary>
    public static TResult? GetAttributeValue<TAttribute, TResult>(this Enum enumeration,
        Func<TAttribute, TResult> selector,
        TResult? defaultValue = default)
        where TAttribute : Attribute
    {
        var attribute = GetAttributes<TAttribute>(enumeration).FirstOrDefault();

        return attribute is null ? defaultValue : selector(attribute);
    }

    /// <summary>
    /// Collects the values selected from every attribute of type TAttribute on the enum member;
    /// empty when there is none.
    /// </summary>
    public static IEnumerable<TResult> GetAttributeValues<TAttribute, TResult>(this Enum enumeration,
        Func<TAttribute, IEnumerable<TResult>> selector)
        where TAttribute : Attribute
    {
        return GetAttributes<TAttribute>(enumeration).SelectMany(selector).ToList();
    }

    /// <summary>
    /// Text of the <see cref="DescriptionAttribute"/> on the enum member, or defaultValue when it
    /// has none.
    /// </summary>
    public static string GetDescription(this Enum enumeration, string defaultValue = "")
    {
        return enumeration.GetAttributeValue<DescriptionAttribute, string>(x => x.Description, defaultValue) ?? defaultValue;
    }

    private static IEnumerable<TAttribute> GetAttributes<TAttribute>(Enum enumeration)
        where TAttribute : Attribute
    {
        // Combined flag values and undefined numbers have no field, and so no attributes.
        var field = enumeration.GetType().GetField(enumeration.ToString());

        return field is null ? [] : field.GetCustomAttributes<TAttribute>(false);
    }
}
