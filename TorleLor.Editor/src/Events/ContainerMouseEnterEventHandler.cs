/*
 * Handler signature for the pointer entering a container.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ContainerMouseEnterEventHandler(object sender, PointerEventArgs e);
