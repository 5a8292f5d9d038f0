/*
 * Tests client start-up and navigation against the API run by ClientHarness: login tokens and
 * instance routing, the overview tiles and recent projects, behaviour when the API cannot be
 * reached, the side menu, back history, and signing in and out. OpenMain gets MainViewModel, which
 * must show StartUpViewModel first, and waits for its first fetch. CreateDefinition adds
 * definitions through the client's own ISimulationApiService. Assertions read view-model
 * properties, ApiStore from the API's services, and the messages the harness records.
 */
using System.IdentityModel.Tokens.Jwt;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Messages;
using SiMon_Common.Services.Notifications;
using TorleLor.Api;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services.Api;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;

namespace TorleLor.Tests.Client;

[Collection("Client")]
public class StartUpAndNavigationTests
{
    /// <summary>
    /// This does the same as AtOverviewAsync but also returns the start screen, which several tests
    /// drive directly.
    /// </summary>
    private static async Task<(MainViewModel Main, StartUpViewModel Start)> OpenMain(ClientHarness h)
    {
        var main = h.Get<MainViewModel>();
        var start = Assert.IsType<StartUpViewModel>(main.ActiveViewModel);
        await ClientHarness.WaitUntil(() => start.WasUpdatedBefore);
        return (main, start);
    }

    /// <summary>
    /// AsT0 takes the success case of the create result, so a failed create makes the test fail
    /// here.
    /// </summary>
    private static async Task<Guid> CreateDefinition(ClientHarness h, string name)
    {
        var created = await h.Get<ISimulationApiService>().SimulationDefinitions
            .Create(new SimulationDefinitionForCreationDTO(name, "", new DateTime(2024, 1, 1), new DateTime(2024, 1, 2)));
        return created.AsT0.Value.ID;
    }

    [Fact]
    public async Task GatewayStart_LoginTokenNamesTheInstance_AndEveryCallGoesUnderItsPrefix()
    {
        // The stand-in plays gateway and simulation service number 3.
        await using var h = await ClientHarness.StartAsync(apiSubNr: 3, "--ApiStandIn:InstanceNumber=3");
        // The login client is built directly on the API's base address rather than taken from the
        // harness services.
        var gateway = new AuthApiService(new HttpClient { BaseAddress = new Uri(h.ApiUrl + "/") }, new ClientUserInfo());

        // An empty password gives the third result case, not a token.
        Assert.True((await gateway.Login("anna", "")).IsT2);
        var token = (await gateway.Login("anna", "secret")).AsT0.Value;
        // The system claim inside the issued JWT must carry the instance number 3 that the API was
        // started with.
        var system = new JwtSecurityTokenHandler().ReadJwtToken(token.AccessToken).Claims
            .Single(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/system");
        Assert.Equal("3", system.Value);

        var (main, start) = await OpenMain(h);
        // With a matching instance number, the client is Online and gets all three overview tiles.
        Assert.Equal(ApiStatus.Online, h.Get<ISimulationApiService>().CurrentStatus);
        Assert.Equal(3, start.LandingPageTiles.Count);

        // A client routed to another instance number reaches no service.
        await using var other = await ClientHarness.StartAsync(apiSubNr: 4, "--ApiStandIn:InstanceNumber=3");
        Assert.Equal(ApiStatus.Offline, await other.Get<ISimulationApiService>().CheckStatus(true, false));
    }

    [Fact]
    public async Task StaticStart_OverviewCountsWhatTheApiHolds_AndListsRecentProjectsOfKnownSimulations()
    {
        await using var h = await ClientHarness.StartAsync();
        // Recent projects are stored before the main screen opens, so the start-up fetch is what
        // reads them.
        var first = await CreateDefinition(h, "House");
        var second = await CreateDefinition(h, "Farm");
        var storage = h.Get<IStorageService>();
        await storage.StoreRecentProject(new RecentProject { SimulationId = first, ConfigurationIdentifier = "a", LastUpdate = DateTime.UtcNow.AddHours(-2) });
        await storage.StoreRecentProject(new RecentProject { SimulationId = second, ConfigurationIdentifier = "b", LastUpdate = DateTime.UtcNow.AddHours(-1) });
        // This project points at a simulation ID the API does not know, so it must not appear in
        // the list.
        await storage.StoreRecentProject(new RecentProject { SimulationId = Guid.NewGuid(), ConfigurationIdentifier = "gone" });

        var (main, start) = await OpenMain(h);

        Assert.Equal("Overview", main.CurrentActiveViewModelTitle);
        Assert.False(main.CanNavigateBack);
        // A heartbeat within the last minute shows that start-up actually reached the API.
        Assert.True(h.Get<ISimulationApiService>().LastHeartbeat > DateTime.Now.AddMinutes(-1));
        // The tile headers carry the counts: the two created definitions, the six models the API
        // provides and no data sources.
        Assert.Equal(["Simulation definitions (2)", "Simulation models (6)", "Data sources (0)"], start.LandingPageTiles.Select(x => x.Header));
        // No Order() is used here, so the sequence itself is checked: Farm, updated one hour ago,
        // comes before House, updated two hours ago.
        Assert.Equal(["Farm", "House"], start.RecentProjects.Select(x => x.SimulationName));
        Assert.Contains("Finished fetching data from api", h.Messages);
    }

    [Fact]
    public async Task Overview_UnreachableApi_AnsweredYesStopsCalls_RetryLoadsTilesOnceBack()
    {
        await using var h = await ClientHarness.StartAsync();
        // The port is kept so that a new API can be started later at the same address.
        var port = h.ApiPort;
        await h.StopApiAsync();

        var main = h.Get<MainViewModel>();
        var start = (StartUpViewModel)main.ActiveViewModel;
        // A positive answer to the unreachable-API question disables the API service, so the first
        // fetch ends without tiles.
        await h.AnswerQuestion(QuestionNotificationResult.Positive);
        await ClientHarness.WaitUntil(() => start.WasUpdatedBefore);
        Assert.True(h.Get<ISimulationApiService>().IsDisabled);
        Assert.Empty(start.LandingPageTiles);

        await using var api = await ApiStandIn.StartAsync($"http://127.0.0.1:{port}");
        // The retry command clears the disabled state and fetches again, which now loads all three
        // tiles.
        await start.ResetHeartbeatStatusAndUpdateApiCommand.ExecuteAsync(null);

        Assert.False(h.Get<ISimulationApiService>().IsDisabled);
        Assert.Equal(3, start.LandingPageTiles.Count);
    }

    /// <summary>
    /// Tile pages replace the overview without keeping a way back, while the create screen keeps
    /// the overview in its history.
    /// </summary>
    [Fact]
    public async Task Overview_TilesOpenTheirListsWithoutWayBack_CreateKeepsIt()
    {
        await using var h = await ClientHarness.StartAsync();
        var (main, start) = await OpenMain(h);

        await start.NavigateToTilePageCommand.ExecuteAsync(LandingPageTileType.Model);
        Assert.IsType<SimulationModelsViewModel>(main.ActiveViewModel);
        await start.NavigateToTilePageCommand.ExecuteAsync(LandingPageTileType.DataSource);
        Assert.IsType<DataSourcesViewModel>(main.ActiveViewModel);
        Assert.False(main.CanNavigateBack);

        await start.SwitchToCreateSelectionCommand.ExecuteAsync(null);
        Assert.IsType<CreateSimulationViewModel>(main.ActiveViewModel);
        Assert.True(main.CanNavigateBack);
    }

    [Fact]
    public async Task SideMenu_SwitchesScreenAndHighlight_ClearsHistory_IgnoresUnmappedKinds()
    {
        await using var h = await ClientHarness.StartAsync();
        var (main, start) = await OpenMain(h);
        var navigation = h.Get<NavigationViewModel>();
        await start.SwitchToCreateSelectionCommand.ExecuteAsync(null);

        // Switching by kind clears the history, so Back is off even though the create screen was
        // open before.
        navigation.SwitchToViewModelKindCommand.Execute(ViewModelKind.Feedback);
        Assert.IsType<FeedbackViewModel>(main.ActiveViewModel);
        Assert.Equal(ViewModelKind.Feedback, navigation.CurrentlyHighlightedNavigationItem);
        Assert.False(main.CanNavigateBack);

        // ViewModelKind.None maps to no screen, so the current screen stays.
        navigation.SwitchToViewModelKindCommand.Execute(ViewModelKind.None);
        Assert.IsType<FeedbackViewModel>(main.ActiveViewModel);

        // A screen outside the side menu keeps the last highlight; a derived screen highlights its parent's item.
        navigation.SwitchViewModelCommand.Execute(typeof(SettingsViewModel));
        Assert.Equal("Settings", main.CurrentActiveViewModelTitle);
        Assert.Equal(ViewModelKind.Feedback, navigation.CurrentlyHighlightedNavigationItem);
        navigation.SwitchToViewModelKindCommand.Execute(ViewModelKind.Images);
        Assert.IsType<EditorImageHandlerViewModel>(main.ActiveViewModel);

        // After one toggle, the menu reports that it is closed.
        navigation.ToggleOpenCommand.Execute(null);
        Assert.False(navigation.IsOpen);
    }

    /// <summary>
    /// IsSimulationSelected needs both a simulation and a configuration; selecting only the
    /// simulation is not enough, and a reset clears both.
    /// </summary>
    [Fact]
    public async Task SideMenu_SimulationEntriesFollowTheSelectedSimulationAndConfiguration()
    {
        await using var h = await ClientHarness.StartAsync();
        var navigation = h.Get<NavigationViewModel>();
        var state = h.Get<IUserStateService>();
        var simulation = new SimulationInfo { SimulationId = Guid.NewGuid(), Name = "House" };

        state.SelectActiveSimulation(simulation);
        Assert.False(navigation.IsSimulationSelected);
        state.SelectActiveConfigurationForSimulation(simulation,
            new SimulationConfigurationDto(simulation.SimulationId, Guid.NewGuid(), "winter", [], null, DateTime.Today, DateTime.Today.AddDays(1), true));
        Assert.True(navigation.IsSimulationSelected);
        state.ResetActiveSimulation();
        Assert.False(navigation.IsSimulationSelected);
    }

    [Fact]
    public async Task Back_ReturnsThroughTheHistoryToTheSameScreens()
    {
        await using var h = await ClientHarness.StartAsync();
        var (main, start) = await OpenMain(h);
        await start.SwitchToCreateSelectionCommand.ExecuteAsync(null);
        var create = main.ActiveViewModel;
        // The SwitchViewMessage is sent over the harness messenger and switches the screen the way
        // a command does; the first Back shows that the create screen stayed in the history.
        h.Messenger.Send(new SwitchViewMessage(typeof(SettingsViewModel), null, true));
        var settings = (SettingsViewModel)main.ActiveViewModel;

        // All Back commands act on the shared history, so the Settings screen's command keeps
        // working after Settings is gone.
        settings.NavigateBackCommand.Execute(null);
        Assert.Same(create, main.ActiveViewModel);
        Assert.True(main.CanNavigateBack);
        settings.NavigateBackCommand.Execute(null);
        Assert.Same(start, main.ActiveViewModel);
        Assert.Equal("Overview", main.CurrentActiveViewModelTitle);
        Assert.False(main.CanNavigateBack);

        // Nothing left to go back to: the screen stays.
        settings.NavigateBackCommand.Execute(null);
        Assert.Same(start, main.ActiveViewModel);
    }

    /// <summary>
    /// Signing in without a password fails with a message. After a successful sign-in, the same
    /// login screen offers sign-out, the title changes with it, and ApiStore.Sessions tracks the
    /// session.
    /// </summary>
    [Fact]
    public async Task SignInAndOut_FromTheStatusBar_ShowsTheUserAndTheTitleFollows()
    {
        await using var h = await ClientHarness.StartAsync();
        var (main, _) = await OpenMain(h);
        var statusBar = h.Get<StatusBarViewModel>();
        // Sessions is read from the API's store, so the test checks the server side of sign-in and
        // sign-out as well.
        var sessions = h.Api!.Services.GetRequiredService<ApiStore>().Sessions;

        await statusBar.OpenLoginCommand.ExecuteAsync(null);
        var login = Assert.IsType<UserLoginViewModel>(main.ActiveViewModel);
        Assert.Equal("Sign-in", main.CurrentActiveViewModelTitle);
        login.UserName = "anna";
        await login.SignInCommand.ExecuteAsync(null);
        Assert.False(login.IsSignedIn);
        Assert.Contains("Failed to sign in", h.Messages);

        login.Password = "secret";
        await login.SignInCommand.ExecuteAsync(null);
        Assert.True(login.IsSignedIn);
        Assert.Equal("anna", login.SignedInUserName);
        Assert.Equal("anna", statusBar.SignedInUser?.UserName);
        Assert.Equal("anna", Assert.Single(sessions).UserName);

        await statusBar.OpenLoginCommand.ExecuteAsync(null);
        login = Assert.IsType<UserLoginViewModel>(main.ActiveViewModel);
        Assert.Equal("Sign-out", main.CurrentActiveViewModelTitle);
        await login.SignOutCommand.ExecuteAsync(null);
        Assert.False(statusBar.IsUserSignedIn);
        Assert.Equal("Sign-in", login.ViewModelTitle);
        Assert.Empty(sessions);
    }
}
