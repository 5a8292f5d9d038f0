/*
 * Adds an observable shortcut description to menu item data and defines two subclasses whose
 * constructors set Role to top-level item or submenu item.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_Common.Models
{
    public partial class MenuItemCommand : MenuItemData
    {
        /// <summary>
        /// The toolkit generates a public ShortcutDescription property with change notification
        /// from this field.
        /// </summary>
        [ObservableProperty]
        string shortcutDescription = string.Empty;

        public MenuItemCommand() :base()
        {
            
        }
    }

    public class TopLevelMenuItemCommand : MenuItemCommand
    {
        public TopLevelMenuItemCommand()
        {
            Role = MenuItemFunction.TopLevelItem;
        }
    }

    public class SubMenuItemCommand : MenuItemCommand
    {
        public SubMenuItemCommand()
        {
            Role = MenuItemFunction.SubmenuItem;
        }
    }
}
