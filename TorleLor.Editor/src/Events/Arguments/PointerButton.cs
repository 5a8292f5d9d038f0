/*
 * Pointer buttons whose state can change; Left is the default zero value.
 */
namespace TorleLor.Editor.Events.Arguments;

public enum PointerButton
{
    Left, Middle, Right, XButton1, XButton2
}
