/*
 * Handler signature for a request to export a page.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ExportPageHandler(object sender, PageEventArgs e);
