/*
 * Pairs an IO connection with its editor connection item, compared by value as a record.
 */
using TorleLor.Editor.Interfaces;

#nullable enable

namespace TorleLor.Editor.Models;

public record ConnectionData
(IIOConnection Connection, IConnectionEditorItem EditorLine);
