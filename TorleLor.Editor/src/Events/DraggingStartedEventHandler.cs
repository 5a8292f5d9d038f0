/*
 * Handler signature for the start of a drag; the event arguments carry no data.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void DraggingStartedEventHandler(object sender, DraggingStartedEventArgs e);
