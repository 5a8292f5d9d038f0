/*
 * Kinds of annotation; Unknown is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum AnnotationType
{
    Unknown,
    Text,
    Image
}
