/*
 * Handler signature for a request to preview a page.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void PreviewPageHandler(object sender, PageEventArgs e);
