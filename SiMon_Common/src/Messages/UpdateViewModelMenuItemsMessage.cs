/*
 * A positional record that carries the list of menu items; it is not an IMessage.
 */
using SiMon_Common.Models;
using System.Collections.Generic;

namespace SiMon_Common.Messages;

public record UpdateViewModelMenuItemsMessage(List<MenuItemData> MenuItems);
