/*
 * Handler signature for a search being run or reset.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void SearchHasBeenUpdatedHandler(object sender, SearchHasBeenUpdatedEventArgs e);
