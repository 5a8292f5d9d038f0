/*
 * Handler signature for an item being selected, optionally as read-only.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);
