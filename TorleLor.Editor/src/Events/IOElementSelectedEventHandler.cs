/*
 * Handler signature for an IO element being selected.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void IOElementSelectedEventHandler(object sender, IOElementEventArgs e);
