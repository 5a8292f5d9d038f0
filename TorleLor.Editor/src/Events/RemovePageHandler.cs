/*
 * Handler signature for a request to remove a page.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void RemovePageHandler(object sender, PageEventArgs e);
