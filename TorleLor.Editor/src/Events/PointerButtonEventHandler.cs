/*
 * Handler signature for a change in a pointer button's state.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void PointerButtonEventHandler(object sender, PointerButtonEventArgs e);
