/*
 * Handler signature for the pointer leaving a container.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ContainerMouseLeaveEventHandler(object sender, PointerEventArgs e);
