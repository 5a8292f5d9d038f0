/*
 * Handler signature for a request to activate all macros on a page.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ActivateAllPageMacrosHandler(object sender, PageEventArgs e);
