/*
 * Builds the application's top menu bar and keeps it in step with the active view. The constructor
 * fills TopLevelMenuItems with a File menu and a Help menu. Most of their entries route through
 * SwitchViewCommand with a navigation target, while the configuration entries first check that a
 * simulation is selected. On each UpdateViewModelMenuItemsMessage, the previous view's top-level
 * items are removed and the new ones appended after the fixed menus. _CurrentViewModelMenuItems
 * tracks them, so the next message removes exactly those.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using ScottPlot;
using SiMon_Common.Enums;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages;
using SiMon_Common.Services.Notifications;
using SiMon_Common.Utility;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;
using System.Collections.ObjectModel;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;
using SiMon_Common.ViewModels;
using System.Diagnostics;

namespace TorleLor.Client.Library.ViewModels;

public partial class MainTopMenuViewModel : SimulationClientBaseViewModel, IMainMenuViewModel,
    IRecipient<UpdateViewModelMenuItemsMessage>
{
    private readonly IUserStateService _UserStateService;
    /// <summary>
    /// Holds only items added from messages, so updates never remove the File and Help menus built
    /// in the constructor.
    /// </summary>
    private readonly List<MenuItemData> _CurrentViewModelMenuItems = new();
    public ObservableCollection<MenuItemElement> TopLevelMenuItems { get; } = new();
    [ObservableProperty] public partial bool MenuIsOpen { get; set; } = true;

    public MainTopMenuViewModel(ISimulationApiService apiService, ISettingsService settingsService,
        IUserStateService userStateService, IClientCommunicationService communicationService) : base(
        apiService, settingsService, communicationService)
    {
        _UserStateService = userStateService;

        CreateMainMenu();
    }

    private void CreateMainMenu()
    {
        var fileMenu = CreateFileMenu();
        var helpMenu = CreateHelpMenu();

        // Insertion order is display order: File, then Help, then any view-supplied items appended
        // later.
        TopLevelMenuItems.Add(fileMenu);
        TopLevelMenuItems.Add(helpMenu);
    }

    private MenuItemData CreateFileMenu()
    {
        var fileMenu = MenuBuilder.TopLevelSubMenu("File");

        MenuBuilder.AddSubMenu(fileMenu, "New", new GroupArgs { Icon = MenuIconKind.Add })
                   .AddCommand("Simulation.. ", SwitchViewCommand, NavigationTarget<CreateSimulationViewModel>())
                   .AddCommand("Configuration.. ", SwitchToConfigurationCreationCommand);

        MenuBuilder.AddSubMenu(fileMenu, "Open", new GroupArgs { Icon = MenuIconKind.FileOutline })
                   .AddCommand("Simulation", SwitchViewCommand, NavigationTarget<SelectSimulationViewModel>())
                   .AddCommand("Configuration", SwitchToConfigurationSelectionCommand);

        fileMenu.AddDivider();

        fileMenu.AddCommand("Settings", SwitchViewCommand,
            NavigationTargetWithIcon<SettingsViewModel>(MenuIconKind.Settings));

        fileMenu.AddDivider();

        fileMenu.AddCommand("Exit", ExitApplicationCommand, Shortcut("Alt + F4"));

        return fileMenu;
    }

    private MenuItemData CreateHelpMenu()
    {
        var helpMenu = MenuBuilder.TopLevelSubMenu("Help");

        helpMenu.AddCommand("Workflows", SwitchViewCommand, NavigationTarget<WorkflowsViewModel>());
        helpMenu.AddCommand("General help", SwitchViewCommand, NavigationTargetWithIcon<HelpViewModel>(MenuIconKind.QuestionMark));
        helpMenu.AddCommand("Feedback", SwitchViewCommand, NavigationTargetWithIcon<FeedbackViewModel>(MenuIconKind.Comments));

        helpMenu.AddDivider();

        helpMenu.AddCommand("About", SwitchViewCommand,
            NavigationTargetWithIcon<StartUpViewModel>(MenuIconKind.Information));

        return helpMenu;
    }

    /// <summary>
    /// Without a selected simulation, the user is warned and sent to simulation selection instead;
    /// otherwise the configuration manager opens.
    /// </summary>
    [RelayCommand]
    private void SwitchToConfigurationCreation()
    {
        if (!_UserStateService.IsSimulationSelected)
        {
            ShowWarning("Please select simulation first");
            SwitchView<SelectSimulationViewModel>();
        }
        else SwitchView<ConfigurationManagerViewModel>();
    }

    [RelayCommand]
    private void SwitchToConfigurationSelection()
    {
        if (!_UserStateService.IsSimulationSelected)
        {
            ShowWarning("Please select simulation first");
            SwitchView<SelectSimulationViewModel>();
        }
        else SwitchView<ConfigurationManagerViewModel>();
    }

    [RelayCommand]
    private async Task ExitApplication()
    {
        var dialogResult = await Dialogs.SendYesNoCancelRequest("Are you sure?", "Are you sure you want to exit the application? Unsaved changes might be lost.", "");

        // Anything other than an explicit Yes, including Cancel, aborts the exit.
        if (dialogResult.Result != YesNoCancelDialogResult.Yes) return;

        // The pre-shutdown message is sent first, so its recipients run before the shutdown
        // message goes out.
        Messenger.Send(new AppPreShutdownMessage());
        Messenger.Send(new AppShutdownMessage());
    }

    public void Receive(UpdateViewModelMenuItemsMessage message)
    {
        UpdateViewModelMenuItems(message.MenuItems);
    }

    /// <summary>
    /// Replaces rather than merges, so an empty list just removes the previous view's items.
    /// Example: view A sent [Edit] and view B sends [Tools, X] where X is not top level. Edit is
    /// removed, Tools is added with IsViewModelMenuItem set, and X is skipped with a trace warning,
    /// leaving File, Help, Tools.
    /// </summary>
    private void UpdateViewModelMenuItems(List<MenuItemData> menuItems)
    {
        if (_CurrentViewModelMenuItems.Count > 0)
        {
            foreach (var item in _CurrentViewModelMenuItems)
            {
                TopLevelMenuItems.Remove(item);
            }

            _CurrentViewModelMenuItems.Clear();
        }

        foreach (var topMenuItem in menuItems)
        {
            // Only top-level items fit beside File and Help in the bar; nested items are dropped
            // rather than placed somewhere.
            if (!topMenuItem.IsTopLevel) 
            {
                Trace.TraceWarning("Can only add top level menu items to menu");
                continue; 
            }

            topMenuItem.IsViewModelMenuItem = true;

            TopLevelMenuItems.Add(topMenuItem);
            _CurrentViewModelMenuItems.Add(topMenuItem);
        }
    }
}
