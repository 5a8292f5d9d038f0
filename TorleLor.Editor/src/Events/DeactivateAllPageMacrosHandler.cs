/*
 * Handler signature for a request to deactivate all macros on a page.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void DeactivateAllPageMacrosHandler(object sender, PageEventArgs e);
