/*
 * Marker attribute for classes; allowed once per class, not inherited.
 */
namespace OneOf
{
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class GenerateOneOfAttribute : System.Attribute
    {
    }
}
