/*
 * Marks properties that a reflection-driven value copy should leave out, and offers a static
 * helper that reads that mark from a PropertyInfo.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SkipValueCopyDuringReflectionAttribute : Attribute
    {
        private bool _Skip;

        public bool Skip
        {
            get { return _Skip; }
        }

        public SkipValueCopyDuringReflectionAttribute(bool skip = true)
        {
            _Skip = skip;
        }
    }

    public sealed class SkipValueCopyDuringReflectionAttributeExtensions
    {
        public static bool ShouldSkipDuringReflection(PropertyInfo pi)
        {
            var attribute = pi.GetCustomAttribute<SkipValueCopyDuringReflectionAttribute>();
            // True only with the attribute present and Skip set, so
            // [SkipValueCopyDuringReflection(false)] acts the same as having no attribute.
            return attribute != null && attribute.Skip;
        }
    }
}
