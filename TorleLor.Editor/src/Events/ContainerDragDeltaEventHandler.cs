/*
 * Handler signature for one drag movement step of a container.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ContainerDragDeltaEventHandler(object sender, DraggingDeltaEventArgs e);
