/*
 * Handler signature for a finished drag, carrying its horizontal and vertical change.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void DraggingCompletedEventHandler(object sender, DraggingCompletedEventArgs e);
