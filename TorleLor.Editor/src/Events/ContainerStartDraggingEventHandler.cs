/*
 * Handler signature for a container starting to be dragged.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ContainerStartDraggingEventHandler(object sender, DraggingStartedEventArgs e);
