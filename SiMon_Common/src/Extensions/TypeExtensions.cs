namespace SiMon_Common.Extensions;

public static class TypeExtensions
{
    /// <summary>
    /// Full name without the generic arity and arguments: Dictionary&lt;string,int&gt; gives
    /// "System.Collections.Generic.Dictionary". Non-generic types give their full name.
    /// </summary>
    public static string GetFullNameWithoutGenericArity(this Type type)
    {
        var fullName = type.FullName ?? type.Name;
        var arityIndex = fullName.IndexOf('`');

        return arityIndex < 0 ? fullName : fullName[..arityIndex];
    }
}
