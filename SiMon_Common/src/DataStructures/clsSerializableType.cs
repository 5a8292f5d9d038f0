/*
 * Records a runtime Type as plain strings that System.Text.Json can store, and rebuilds the Type
 * from those strings when asked. A Type passed to the constructor or the implicit conversion is
 * split by SetPropertiesFromType into a base name and the full names of its generic arguments.
 * Reading Type runs CreateTypeFromProperties, which maps the base name to one of three supported
 * open generic definitions and closes it over the resolved arguments. Equality and hashing compare
 * that rebuilt Type. SerializableTypeInformation keeps a similar string form, with the arity
 * written as angle brackets in the base name.
 */
using System.Diagnostics;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using SiMon_Common.Extensions;

namespace SiMon_Common.DataStructures;

public sealed partial class SerializableType : IEquatable<SerializableType>
{
    /// <summary>
    /// Only these three open generic definitions can be rebuilt; CreateGenericType picks the first
    /// key that occurs anywhere in BaseType, so any other generic base yields a null Type.
    /// </summary>
    private static readonly Dictionary<string, Type> _SupportedGenericTypes = new()
    {
        { "System.Nullable", typeof(Nullable<>) },
        { "System.Collections.Generic.List", typeof(List<>) },
        { "System.Collections.Generic.Dictionary", typeof(Dictionary<,>) }
    };

    /// <summary>
    /// Not stored; every read rebuilds the type by reflection with nothing cached, and the result
    /// is null when a name cannot be resolved.
    /// </summary>
    [JsonIgnore]
    public Type Type => CreateTypeFromProperties();


    /// <summary>
    /// Stored under the plural JSON key while the property name is singular, so previously stored
    /// JSON only reads back correctly while that key stays unchanged.
    /// </summary>
    [JsonPropertyName("HasGenericTypes")]
    public bool HasGenericType { get; set; }

    [JsonPropertyName("BaseType")]
    public string BaseType { get; set; } = string.Empty;

    [JsonPropertyName("GenericTypes")]
    public string[] GenericTypes { get; set; } = [];

    public SerializableType()
    {

    }

    public SerializableType(Type t)
    {
        if (t is null) throw new InvalidOperationException();

        SetPropertiesFromType(t);
    }

    /// <summary>
    /// Yields null both for a null instance and for one whose stored names no longer resolve to a
    /// type.
    /// </summary>
    public static implicit operator Type(SerializableType serializableType)
    {
        if (serializableType?.Type is null) return null;

        return serializableType.Type ?? throw new InvalidOperationException();
    }

    public static implicit operator SerializableType(Type t)
    {
        var serializableType = new SerializableType(t);

        return serializableType;
    }

    /// <summary>
    /// Two instances whose types both fail to resolve compare equal here, since both sides give
    /// null.
    /// </summary>
    public static bool operator ==(SerializableType a, SerializableType b)
    {
        if (ReferenceEquals(a, b)) return true;
        if ((a is null) || (b is null)) return false;

        return a.Type == b.Type;
    }

    public static bool operator !=(SerializableType a, SerializableType b) => !(a == b);

    /// <summary>
    /// Throws InvalidOperationException when the type cannot be resolved, so such an instance
    /// cannot be used as a dictionary or set key.
    /// </summary>
    public override int GetHashCode()
    {
        return (Type ?? throw new InvalidOperationException()).GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;

        var compareObj = obj as SerializableType;
        if (compareObj is null) return false;

        return Type == compareObj.Type;
    }

    public bool Equals(SerializableType type)
    {
        if (type is null) return false;

        return Type == type.Type;
    }

    private void SetPropertiesFromType(Type type)
    {
        var fullName = type.FullName;

        if (!type.IsGenericType)
        {
            this.HasGenericType = false;
            this.BaseType = fullName;
            return;
        }

        var genericTypes = type.GenericTypeArguments;

        // For List<int> the full name starts with System.Collections.Generic.List`1 followed by
        // the bracketed argument; group 1 captures System.Collections.Generic.List and
        // GenericTypes becomes the single entry System.Int32.
        var regex = GenericTypeNameRegex();

        var match = regex.Match(fullName);

        // On a failed match the properties keep their defaults, a non-generic empty base name, so
        // Type later resolves to null.
        if (!match.Success)
        {
            Trace.TraceWarning($"Failed to read generic type {fullName}");
            return;
        }

        this.HasGenericType = true;
        this.BaseType = match.Groups[1].Value;

        this.GenericTypes = genericTypes.Select(x => x.FullName).ToArray();
    }

    private Type CreateTypeFromProperties()
    {
        Type baseType = null;

        if (HasGenericType)
        {
            baseType = CreateGenericType();

            if (baseType is null)
                return null;

            // Argument names are resolved by full name alone, without assembly qualification;
            // if any name does not resolve, no type is built.
            var validGenericTypes = GenericTypes
                .Select(Type.GetType)
                .Where(x => x is not null)
                .ToArray();

            if (validGenericTypes.Length == 0 || validGenericTypes.Length != GenericTypes.Length)
            {
                var unsafeTypes = string.Join(", ", GenericTypes);

                Trace.TraceWarning($"Failed to create type for base type '{BaseType}' and generic types '{unsafeTypes}'");
                return null;
            }

            baseType = baseType.MakeGenericType(validGenericTypes);
        }
        else
        {
            baseType = Type.GetType(this.BaseType);
        }

        return baseType;
    }

    private Type CreateGenericType()
    {
        foreach (var (key, value) in _SupportedGenericTypes)
        {
            if (this.BaseType.Contains(key))
            {
                return value;
            }
        }

        return null;
    }

    [GeneratedRegex("^([\\w\\.]+)`(\\d+).*$")]
    private static partial Regex GenericTypeNameRegex();
}

public static class SerializableTypeExtensions
{
    public static string ToReadableString(this SerializableType type)
    {
        // Combines the short name of the resolved type with the stored full argument names, so
        // List<int> reads as List`1<System.Int32> and Int32 stays Int32.
        if (type?.Type is null) return string.Empty;

        var baseName = type.Type.Name;
        if (!type.HasGenericType) return baseName;

        var genericTypeNames = string.Join(", ", type.GenericTypes);

        return $"{baseName}<{genericTypeNames}>";
    }
}

#region SerializableTypeInformation

// Serializable alternative to built-in Type, which does not
// actually store the generic argument string, e.g. global::System.Nullable<>
public class SerializableTypeInformation
{
    public bool HasGenericType { get; set; }

    public string BaseType { get; set; } = string.Empty;

    public string[] GenericTypes { get; set; } = [];


    public static SerializableTypeInformation CreateFromType(Type type)
    {
        var newInfo = new SerializableTypeInformation();

        if (!type.IsGenericType)
        {
            newInfo.HasGenericType = false;
            newInfo.BaseType = type.FullName;

            return newInfo;
        }

        var genericTypes = type.GenericTypeArguments;

        var nonGenericTypeName = type.GetFullNameWithoutGenericArity();
        // Writes one comma fewer than the argument count: Dictionary<string,int> gets <,>,
        // List<int> gets <>, and an open definition with no arguments also gets <> because
        // Math.Max keeps the count at zero.
        var genericArgumentIdentifier = $"<{new string(',', Math.Max(genericTypes.Length - 1, 0))}>";

        newInfo.HasGenericType = true;
        newInfo.BaseType = nonGenericTypeName + genericArgumentIdentifier;
        newInfo.GenericTypes = genericTypes.Select(x => x.FullName).ToArray();

        return newInfo;
    }

    /// <summary>
    /// Throws InvalidOperationException when BaseType does not resolve; generic argument names that
    /// fail to resolve are skipped.
    /// </summary>
    public static Type GetType(SerializableTypeInformation typeInformation)
    {
        var baseTypeName = typeInformation.BaseType;
        var bracketIndex = baseTypeName.IndexOf('<');
        if (bracketIndex >= 0)
            baseTypeName = $"{baseTypeName[..bracketIndex]}`{baseTypeName[bracketIndex..].Count(c => c == ',') + 1}";

        var type = Type.GetType(baseTypeName) ?? 
                   throw new InvalidOperationException($"Failed to build type from {typeInformation.BaseType}");

        if (typeInformation.HasGenericType)
        {
            var genericTypes = typeInformation.GenericTypes.
                                                Select(Type.GetType).
                                                Where(x => x is not null).
                                                ToArray();

            type = type.MakeGenericType(genericTypes);
        }

        return type;
    }
}

#endregion
