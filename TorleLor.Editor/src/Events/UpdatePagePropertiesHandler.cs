/*
 * Handler signature for a request to update a page's properties.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void UpdatePagePropertiesHandler(object sender, PageEventArgs e);
