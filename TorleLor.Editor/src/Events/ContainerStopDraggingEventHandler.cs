/*
 * Handler signature for a finished container drag, with its horizontal and vertical change.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ContainerStopDraggingEventHandler(object sender, DraggingCompletedEventArgs e);
