/*
 * Handler signature for the pointer leaving an IO element.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void IOElementMouseLeaveEventHandler(object sender, IOElementEventArgs e);
