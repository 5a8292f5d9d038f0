/*
 * Marker attribute, allowed once per class and not inherited, with no members.
 */
using System;

namespace OneOf;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
internal sealed class GenerateOneOfAttribute : Attribute
{
}
