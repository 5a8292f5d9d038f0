/*
 * Modes for sizing the workspace; Dynamic is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum WorkspaceDimensionMode
{
    Dynamic, DynamicDinA4, Fixed, MillimeterAbsolute, Min
}
