/*
 * Menu group that starts with the top-level header role, so IsTopLevel is true.
 */
using SiMon_Common.Enums;

namespace SiMon_Common.Models;

public class TopLevelMenuItemGroup : MenuItemGroup
{
    public TopLevelMenuItemGroup()
    {
        Role = MenuItemFunction.TopLevelHeader;
    }
}
