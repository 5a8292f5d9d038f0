/*
 * Marker attribute with no members, allowed once per class and not inherited.
 */
namespace OneOf;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
internal sealed class GenerateOneOfAttribute : Attribute
{
}
