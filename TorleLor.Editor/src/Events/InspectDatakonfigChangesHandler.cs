/*
 * Handler signature for a request to inspect datakonfig changes.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void InspectDatakonfigChangesHandler(object sender, InspectDatakonfigChangesEventArgs e);
