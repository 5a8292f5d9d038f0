/*
 * Kinds of recorded workspace activity, such as adding, removing, moving or pasting items and
 * connections. Unknown is the default.
 */
namespace TorleLor.Editor.Enums;

public enum WorkspaceActivityType
{
    Unknown,
    MacroAdded,
    MacroRemoved,
    ItemsMoved,
    ConnectionAdded,
    ConnectionRemoved,
    ConnectionsRemoved,
    ConnectionEdited,
    BLABLABLA,
    MultipleAdded,
    MultipleRemoved,
    CopyAndPaste,
    CutAndPaste
}
