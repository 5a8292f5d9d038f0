/*
 * Two editor privilege levels; Basic is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum EditorPrivileges
{
    Basic, High
}
