/*
 * Two line transformation modes; Straight is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum TransformLineMode
{
    Straight,
    Smart
}
