/*
 * Handler signature for a pointer button pressed on a container.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ContainerMouseDownEventHandler(object sender, PointerButtonEventArgs e);
