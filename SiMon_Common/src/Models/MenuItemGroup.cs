/*
 * Menu item that owns an observable collection of child menu elements; the collection instance is
 * fixed.
 */
using System.Collections.ObjectModel;

namespace SiMon_Common.Models;

public class MenuItemGroup : MenuItemData
{
    public ObservableCollection<MenuItemElement> SubMenuItems { get; } = new();
}
