/*
 * Scope for removing the selection: connections only, or all selected elements.
 */
namespace TorleLor.Editor.Enums;

public enum RemoveSelectedElementsType
{
    Connections, All
}
