/*
 * Handler signature for the pointer entering an IO element.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void IOElementMouseEnterEventHandler(object sender, IOElementEventArgs e);
