/*
 * Handler signature for a request to clear a page.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ClearPageHandler(object sender, PageEventArgs e);
