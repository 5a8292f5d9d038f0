/*
 * Starts the WPF client. On startup it builds configuration from default settings, then either
 * opens a login window or goes straight to setup. The login view model raises one of two events. A
 * gateway login sends the credentials to the gateway, reads an integer claim from the returned
 * access token, and passes the gateway address, port and that number to FinishSetup. A static
 * login passes the entered address and port directly. FinishSetup builds the service provider,
 * loads settings, binds the main view model and shows the main window modally, and _MainWindowOpen
 * decides whether closing the login window ends the app.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;

using TorleLor.Client.Library;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Utility;

using TorleLor.WPF.Utility;
using TorleLor.WPF.ViewModels;
using TorleLor.WPF.Views;
using TorleLor.WPF.Views.Windows;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace TorleLor.WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        #region Data
        /// <summary>
        /// Default gateway address. OnStartup overwrites it with the configured value when there is
        /// one, and it is the fallback when a login event carries no address.
        /// </summary>
        private string _GatewayUrl = "https://203.0.113.10";
        /// <summary>
        /// Port appended to the gateway address, both for the login request and for the client
        /// services built after a gateway login.
        /// </summary>
        private readonly int _GatewayPort = 60160;
        /// <summary>
        /// With _StaticApiPort, this feeds the default settings and is the API endpoint handed to
        /// FinishSetup when login is disabled.
        /// </summary>
        private readonly string _StaticApiUrl = "http://localhost";
        private readonly int _StaticApiPort = 60161;

        /// <summary>
        /// Chooses in OnStartup between showing the login window and going straight to FinishSetup.
        /// </summary>
        private readonly bool _UseLogin = true;

        /// <summary>
        /// Set just before the main window is shown, so that when MainWindow_Loaded closes the
        /// login window, LoginWindow_Closed does not shut the app down.
        /// </summary>
        private bool _MainWindowOpen = false;

        private HandyControl.Controls.Window _LoginWindow;
        private InitialLoginViewModel _LoginDataContext;
        #endregion


        #region Properties
        /// <summary>
        /// Stays null until FinishSetup builds it, which is why later helpers check it for null.
        /// </summary>
        public IServiceProvider? Provider { get; private set; }
        #endregion
        #region Overrides
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Debugging.SetDebugMode();

            #region Setup start window
            MainWindow myStartWindow = new MainWindow();
            myStartWindow.Closing += MainWindow_Closing;
            #endregion

            
            #region Read all settings

            var defaultSettings = AppStartupUtility.GetDefaultSettings(_StaticApiUrl, _StaticApiPort.ToString());
            var config = Bootstrapper.BuildConfiguration(defaultSettings);
            // The configuration (appsettings.json) may point the gateway elsewhere; the address above is the default.
            _GatewayUrl = config["gateway:url"] ?? _GatewayUrl;
            #endregion

            // Without login, setup uses the static API endpoint and a fixed apiSubNr.
            if (_UseLogin) SetupAndOpenInitialLoginWindow(config);
            else await FinishSetup(config, _StaticApiUrl, _StaticApiPort, 12);
          
        }

        /// <summary>
        /// Handles a gateway login: it normalizes the address, requests a token, extracts apiSubNr
        /// from a claim and only then runs FinishSetup; every failure ends the handler before
        /// setup.
        /// </summary>
        private async void Datacontext_OnLogin(object sender, InitialLoginEventArgs e)
        {
            var gatewayIp = e.Ip ?? _GatewayUrl;
            if (!gatewayIp.StartsWith("http")) gatewayIp = $"https://{gatewayIp}";

            // The client is used only for the login request and is disposed when this handler
            // finishes; the timeout caps the wait at ten seconds.
            using var gatewayClient = new HttpClient
            {
                BaseAddress = new Uri($"{gatewayIp}:{_GatewayPort}/"),
                Timeout = TimeSpan.FromSeconds(10)
            };

            // The result is a union of three cases: T0 holds the token, while T1 and T2 are
            // failures whose messages are shown before the login is aborted.
            var result = await AppStartupUtility.SendApiSubNrRequest(e.Username, e.Password, gatewayClient);
            if (result.IsT1)
            {
                InitialLoginViewModel.ShowLoginNotSuccesfull(result.AsT1.Message);
                return;
            }

            if (result.IsT2)
            {
                InitialLoginViewModel.ShowLoginNotSuccesfull(result.AsT2.Value.Message);
                return;
            }

            var token = result.AsT0;

            // A token without an access token ends the login silently, with no message shown.
            if (token.Value.AccessToken == null) return;

            // The claim under this URI must hold an integer; that integer becomes apiSubNr for the
            // client services.
            var apiSubNr = AppStartupUtility.GetIntegerFromToken(token.Value.AccessToken, "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/system");
            if (!apiSubNr.HasValue)
            {
                InitialLoginViewModel.ShowLoginNotSuccesfull("Login successful but no simulation service set for this user");
                return;
            }

            await FinishSetup(e.Configuration, gatewayIp, _GatewayPort, apiSubNr);
        }

        /// <summary>
        /// e.Port arrives as text; int.Parse throws a FormatException when it is not a number.
        /// </summary>
        private async void Datacontext_OnStaticLogin(object sender, InitialStaticLoginEventArgs e)
        {
            await FinishSetup(e.Configuration, e.Ip, int.Parse(e.Port));
        }


        /// <summary>
        /// The gateway address is only pre-filled in the login view model in debug mode; otherwise
        /// the view model receives null.
        /// </summary>
        private void SetupAndOpenInitialLoginWindow(Microsoft.Extensions.Configuration.IConfiguration config)
        {
            string? configUrl = null;
            if (Debugging.InDebugMode) configUrl = _GatewayUrl;
            _LoginDataContext = new InitialLoginViewModel(config, configUrl);
            _LoginDataContext.OnStaticLogin += Datacontext_OnStaticLogin;
            _LoginDataContext.OnLogin += Datacontext_OnLogin;
            var view = new InitialLoginView { DataContext = _LoginDataContext };
            _LoginWindow = new HandyControl.Controls.Window { Content = view, SizeToContent= SizeToContent.WidthAndHeight, ResizeMode=ResizeMode.NoResize};

            // Closing the login window before the main window opens ends the application.
            _LoginWindow.Closed += LoginWindow_Closed;
            _LoginWindow.Show();
        }

        /// <summary>
        /// Builds the services and the main window in order: provider, global messages, settings,
        /// main view model, dialog service, then show. All three endpoint arguments may be null.
        /// </summary>
        private async Task FinishSetup(IConfiguration config, string? url = null, int? port = null, int? apiSubNr = null)
        {

            MainWindow myStartWindow = new MainWindow();
            myStartWindow.Closing += MainWindow_Closing;

            //Build main window and global services
            var bootstrapper = new WpfClientBootstrapper(myStartWindow, config);
            Provider = bootstrapper.AddHttpClients(url, port, apiSubNr).Build();


            var appSettings = Provider.GetRequiredService<ISettingsService>();
            var appMessenger = Provider.GetRequiredService<CommunityToolkit.Mvvm.Messaging.IMessenger>();

            #region Setup Global Events
            AppStartupUtility.RegisterGlobalMessages(this, appMessenger);
            #endregion

            #region Start App

            //Initialize settings and window before showing to avoid screen kncking around
            await appSettings.LoadSettings(url, port);

            var mainViewModel = Provider.GetRequiredService<TorleLor.Client.Library.ViewModels.MainViewModel>();
            myStartWindow.DataContext = mainViewModel;

            // The dialog service needs the window that will host its dialogs, so this runs after
            // the provider is built.
            InitDialogService(myStartWindow);

            PrintStartUpLog();
            #endregion

            // Loaded closes the login window and starts the version check; _MainWindowOpen is set
            // first so that closing does not end the app.
            myStartWindow.Closed += MainWindow_Closed;
            myStartWindow.Loaded += MainWindow_Loaded;
            _MainWindowOpen = true;
            // ShowDialog blocks until the main window closes, so an awaited FinishSetup completes
            // only at that point.
            myStartWindow.ShowDialog();
        }

        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The null-conditional covers runs without login, where no login window exists.
            _LoginWindow?.Close();
            _LoginWindow = null;
            await CheckVersionNumber();
        }

        private async Task CheckVersionNumber()
        {
            if (Provider == null) return;
            if (Debugging.NoVersionCheck) return;
            var versionService = Provider.GetRequiredService<IVersionNumberService>();
            var versionData = await versionService.CheckSimulationClientUpdateAvailable("12345");
            // When no data comes back or no update is available, the app simply carries on.
            if (versionData == null || !versionData.UpdateAvailable) return;
            var updateWindow = new NewSimuationVersionWindow(versionData);
            updateWindow.ShowDialog();
            // Outside debug mode, the app exits once the update window has been closed.
            if (!Debugging.InDebugMode) AppStartupUtility.ShutdownApp();
        }

        private void MainWindow_Closing(object? sender, CancelEventArgs e)
        {
            // Runs pre-shutdown work while the window is closing; Provider may still be null if
            // setup never finished.
            AppStartupUtility.PreShutdownApp(Provider);
        }

        private static void MainWindow_Closed(object? sender, EventArgs e)
        {
            AppStartupUtility.ShutdownApp();
        }

        private void LoginWindow_Closed(object? sender, EventArgs e)
        {
            // Once the main window has taken over, closing the login window is part of normal
            // startup and must not shut the app down.
            if (_MainWindowOpen) return;
            AppStartupUtility.ShutdownApp();
        }

        private void InitDialogService(TorleLor.WPF.MainWindow mainWindow)
        {
            if (Provider == null) return;

            var dialogService = Provider.GetService<IBasicDialogService>();
            // Only a MetroDialogService gets the main window; any other implementation, or none,
            // is left untouched.
            if (dialogService is not SiMon_CommonControls.WPF.Services.MetroDialogService metroDialogService) return;

            metroDialogService.InitNoStorage(mainWindow, true);
        }

        private void PrintStartUpLog()
        {
            // GetRequiredService throws when the logger is not registered, so the null check only
            // covers a missing Provider.
            var logManager = Provider?.GetRequiredService<TorleLor.Contracts.ILoggingManager>();
            if (logManager == null) return;
            logManager.LogInfo("Application start");
        }
        #endregion




    }
}
