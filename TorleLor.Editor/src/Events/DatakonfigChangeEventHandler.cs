/*
 * Handler signature for a datakonfig change, optionally carrying a new value.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void DatakonfigChangeHandler(object sender, DatakonfigChangeEventArgs e);
