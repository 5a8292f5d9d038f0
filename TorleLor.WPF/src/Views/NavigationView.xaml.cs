/*
 * Keeps the side menu's selection in step with the navigation view model. When the data context
 * changes, the PropertyChanged subscription moves from the old view model to the new one. Each
 * change of the highlighted item walks the whole menu tree and marks the matching items and their
 * ancestors as selected. Mouse presses on menu items are marked handled, so clicks never toggle
 * them open or shut.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using HandyControl.Controls;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for NavigationView.xaml
/// </summary>
public partial class NavigationView : UserControl
{
	public NavigationView()
	{
		InitializeComponent();
	}

	private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		// Unsubscribing keeps a replaced view model from still driving this menu.
		if (e.OldValue is NavigationViewModel oldViewModel)
		{
			oldViewModel.PropertyChanged -= Viewmodel_PropertyChanged;
		}

		if (e.NewValue is NavigationViewModel newViewModel)
		{
			newViewModel.PropertyChanged += Viewmodel_PropertyChanged;
		}
	}

	private void Viewmodel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		var viewModel = sender as NavigationViewModel;
		if (viewModel is null) return;

		var propName = e.PropertyName;
		if (string.IsNullOrWhiteSpace(propName)) return;

		// Only the highlighted-item property matters here, and every other change is ignored.
		if (!propName.Equals("CurrentlyHighlightedNavigationItem")) return;

		this.SelectNavigationItem(viewModel.CurrentlyHighlightedNavigationItem);
	}

	private void SelectNavigationItem(ViewModelKind kind)
	{
		foreach (var item in NavigationSideMenu.Items.OfType<SideMenuItem>())
		{
			SelectNavigationItem(item, kind);
		}
	}


	// Recursively checks the selected item
	private static bool SelectNavigationItem(SideMenuItem item, ViewModelKind kind)
	{
		// An item matches only when its CommandParameter is a ViewModelKind equal to kind, so an
		// item without one is never selected on its own account.
		var selected = item.CommandParameter is ViewModelKind k && k == kind;

		var hasItems = item.HasItems;
		var items = item.Items;
		var result = selected;

		if (hasItems && item.Items.Count > 0)
		{
			foreach (var subItem in items.OfType<SideMenuItem>())
			{
				var nextResult = SelectNavigationItem(subItem, kind);
				// A parent is selected when it or any descendant matches, so a match two levels
				// down selects its parent and grandparent. Every item is visited, which also
				// clears earlier selections.
				result |= nextResult;
			}
		}

		item.IsSelected = result;

		return result;
	}

	private void SideMenuItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
	{
		//Dont allow expanding
		e.Handled = true;
	}
}
