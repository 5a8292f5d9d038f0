/*
 * Kinds of workspace item; Unknown is the default zero value.
 */
namespace TorleLor.Editor.Enums;

public enum WorkspaceItemType
{
    Unknown, Model, Annotation, Datakonfig
}
