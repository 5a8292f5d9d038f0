/*
 * Handler signature for the pointer leaving an item selection list.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void ItemSelectionMouseLeaveEventHandler(object sender, ItemSelectionListMouseLeaveEventArgs e);
