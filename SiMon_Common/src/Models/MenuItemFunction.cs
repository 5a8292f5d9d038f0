/*
 * Roles a menu item can take: a top-level or submenu item or header, or a divider.
 */
using Newtonsoft.Json;

namespace SiMon_Common.Models;

public enum MenuItemFunction
{
	TopLevelItem,
	TopLevelHeader,
	SubmenuItem,
	SubmenuHeader,
	Divider
}
