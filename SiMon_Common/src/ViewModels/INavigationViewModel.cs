/*
 * A view model that switches the displayed view model, given the target view model's Type.
 */
using System;
using CommunityToolkit.Mvvm.Input;

namespace SiMon_Common.ViewModels;

public interface INavigationViewModel : IViewModel
{
	IRelayCommand<Type> SwitchViewModelCommand { get; }
}
