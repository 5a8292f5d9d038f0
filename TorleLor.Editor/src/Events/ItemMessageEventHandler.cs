/*
 * Handler signature for an item message event that carries text.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ItemMessageEventHandler(object sender, ItemMessageEventArgs e);
