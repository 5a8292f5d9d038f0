/*
 * Handler signature for a request to analyse a page, passed as PageEventArgs.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void AnalysePageHandler(object sender, PageEventArgs e);
