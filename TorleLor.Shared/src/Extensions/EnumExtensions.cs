using System.ComponentModel;
using System.Reflection;

namespace TorleLor.Shared.Extensions;

/// <summary>
/// Provides extensions in order to extract the configured <see cref="DescriptionAttribute"/> from enums.
/// <example>
/// < Examples
/// public enum Items
/// {
///     [Description("Blue Item")]
///     Blue,
///     [Description("Red Item")]
///     Red,
///     [Description("Gold Item")]
///     Gold,
/// }
///
/// var description = Items.Blue.GetEnumDescription(); // results in "Blue Item"
/// 
/// </example>
/// </summary>
public static class EnumExtensions
{
    /// <summary>
    /// Extends an enum value in order to get the description that is configured by <see cref="DescriptionAttribute"/>
    /// </summary>
    public static string GetEnumDescription<T>(this T enumValue) where T : struct, Enum
    {
        // T is the static type, so the attribute lookup always uses the exact enum type even when
        // boxed values would differ.
        var type = typeof(T);
        var name = enumValue.ToString();

        // A flags combination or an undefined value yields a name with no matching field, so
        // fieldInfo is null and the plain name is returned.
        var fieldInfo = type.GetField(name);
        var attribute = fieldInfo?.GetCustomAttribute<DescriptionAttribute>(false);

        return attribute == null ? name : attribute.Description;
    }

    /// <summary>
    /// Extends an enum value in order to get the description that is configured by <see cref="DescriptionAttribute"/>
    /// </summary>
    public static string GetEnumDescription(this Enum enumValue)
    {
        // The runtime type is used here because the parameter is the Enum base class.
        var type = enumValue.GetType();
        var name = enumValue.ToString();

        var fieldInfo = type.GetField(name);
        var attribute = fieldInfo?.GetCustomAttribute<DescriptionAttribute>(false);

        return attribute == null ? name : attribute.Description;
    }
}
