/*
 * Builds menu trees fluently. TopLevelCommand and TopLevelSubMenu create root items, and the
 * extension methods append to a group's SubMenuItems. AddCommand and AddDivider return the same
 * group, so further calls add siblings. AddSubMenu returns the new child, so further calls fill
 * that child. Args classes carry icon, parameter and shortcut.
 */
using SiMon_Common.Enums;
using SiMon_Common.Models;
using CommunityToolkit.Mvvm.Input;

namespace SiMon_Common.Utility
{
	public static class MenuBuilder
	{
		public static TopLevelMenuItemCommand TopLevelCommand(string header,
			IRelayCommand command,
			CommandArgs? args = null)
		{
			// Only a null args makes the item its own parameter, so passing CommandArgs.Default
			// explicitly leaves CommandParameter null.
			var createDefault = args == null;
			args ??= CommandArgs.Default;

			var dataItem = new TopLevelMenuItemCommand
			{
				DisplayValue = header,
				Command = command,
				CommandParameter = args.CommandParameter,
				Icon = args.Icon
			};

			if (createDefault)
			{
				// The command receives the menu item itself as its parameter.
				dataItem.CommandParameter = dataItem;
			}

			return dataItem;
		}

		public static TopLevelMenuItemGroup TopLevelSubMenu(string header, GroupArgs? args = null)
		{
			args ??= GroupArgs.Default;

			return new TopLevelMenuItemGroup
			{
				DisplayValue = header,
				Icon = args.Icon
			};
		}

		public static MenuItemGroup AddCommand(this MenuItemGroup dataItem, string header,
			IRelayCommand command,
			CommandArgs? args = null)
		{
			// The same null-args rule applies as in TopLevelCommand.
			var createDefault = args == null;
			args ??= CommandArgs.Default;

			var item = new SubMenuItemCommand
			{
				DisplayValue = header,
				Command = command,
				CommandParameter = args.CommandParameter,
				Icon = args.Icon,
				ShortcutDescription = args.Shortcut
			};
			if (createDefault)
			{
				item.CommandParameter = item;
			}
			dataItem.SubMenuItems.Add(item);

			return dataItem;
		}

		public static MenuItemGroup AddSubMenu(this MenuItemGroup dataItem, string header,
			GroupArgs? args = null)
		{
			args ??= GroupArgs.Default;

			var item = new SubMenuItemGroup
			{
				DisplayValue = header,
				Icon = args.Icon
			};

			dataItem.SubMenuItems.Add(item);

			// Returns the child, not dataItem, so chained AddCommand calls nest inside it.
			return item;
		}

		public static MenuItemGroup AddDivider(this MenuItemGroup dataItem)
		{
			var divider = new MenuDivider();
			dataItem.SubMenuItems.Add(divider);

			return dataItem;
		}
	}

	public class MenuArgs
	{
		/// <summary>
		/// Sets an optional menu icon
		/// </summary>
		public MenuIconKind Icon { get; set; } = MenuIconKind.None;
	}

	public class CommandArgs : MenuArgs
	{
		/// <summary>
		/// Sets the command parameter passed to the command.
		/// Internally, the command parameter is of type object-> the target of the command
		/// must convert it to a usefull type.
		/// Default is the attached object that builds the menu
		/// </summary>
		public object CommandParameter { get; set; }
		public string Shortcut { get; set; } = string.Empty;
		/// <summary>
		/// Each call yields a new instance, so changing one does not affect others.
		/// </summary>
		public static CommandArgs Default => new CommandArgs();

		public static CommandArgs WithCommandParameter(object parameterValue) => new CommandArgs
		{
			CommandParameter = parameterValue
		};

		public static CommandArgs WithShortcut(string shortcutDescription) => new CommandArgs
		{
			Shortcut = shortcutDescription
		};
	}

	public class GroupArgs: MenuArgs
	{
		public static GroupArgs Default => new GroupArgs();
	}

	internal static class MenuBuilderExample
	{
		private static MenuItemData CreateSaveMenu()
		{
			var command = new RelayCommand(() => { });

			// The result is a Save group holding "In memory" and an "As file" submenu with CSV and
			// Excel commands.
			var saveMenu = MenuBuilder.TopLevelSubMenu("Save");
			saveMenu.AddCommand("In memory", command);
			saveMenu.AddSubMenu("As file")
				.AddCommand("CSV file", command)
				.AddCommand("Excel file", command);

			return saveMenu;
		}
	}
}
