/*
 * Menu group that starts with the submenu header role, so IsTopLevel is false.
 */
using SiMon_Common.Enums;

namespace SiMon_Common.Models;

public class SubMenuItemGroup : MenuItemGroup
{
    public SubMenuItemGroup()
    {
        Role = MenuItemFunction.SubmenuHeader;
    }
}
