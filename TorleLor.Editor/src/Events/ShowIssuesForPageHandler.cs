/*
 * Handler signature for a request to show a page's issues.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ShowIssuesForPageHandler(object sender, PageEventArgs e);
