/*
 * Contract for navigable view models: a title, callbacks for arriving with a payload and for
 * leaving, and menu items.
 */
using SiMon_Common.Models;
using System.Collections.Generic;

namespace SiMon_Common.ViewModels;


public interface IViewModel
{
	string ViewModelTitle { get; }
	bool ShowViewModelTitle { get; }
	void OnNavigation(object payload);
	void OnNavigationAfterBackNavigation(object payload);
	void OnAwayNavigation();
	List<MenuItemData> GetViewModelMenu();
}
