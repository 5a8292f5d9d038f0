/*
 * Menu element that starts with the divider role.
 */
using SiMon_Common.Enums;

namespace SiMon_Common.Models;

public class MenuDivider : MenuItemElement
{
    public MenuDivider()
    {
        Role = MenuItemFunction.Divider;
    }
}
