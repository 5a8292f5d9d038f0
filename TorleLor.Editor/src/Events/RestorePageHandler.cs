/*
 * Handler signature for a request to restore a page.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void RestorePageHandler(object sender, PageEventArgs e);
