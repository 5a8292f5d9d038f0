/*
 * Handler signature for editor message events that may name a message type.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void EditorMessageEventHandler(object sender, EditorMessageEventArgs e);
