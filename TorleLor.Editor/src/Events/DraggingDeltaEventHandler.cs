/*
 * Handler signature for each drag step, carrying its horizontal and vertical change.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void DraggingDeltaEventHandler(object sender, DraggingDeltaEventArgs e);
