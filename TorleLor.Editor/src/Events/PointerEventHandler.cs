/*
 * Handler signature for pointer events that carry no data.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void PointerEventHandler(object sender, PointerEventArgs e);
