/*
 * Handler signature for an editor result that holds both caches.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void EditorResultEventHandler(object sender, EditorResultEventArgs e);
