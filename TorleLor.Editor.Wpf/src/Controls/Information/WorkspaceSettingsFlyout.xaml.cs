/*
 * Hosts a settings view inside a private dependency container whose singleton
 * WeakReferenceMessenger is shared by everything resolved from it, so messages never cross between
 * two flyout instances. The view model and view are registered as scoped but resolved from the
 * root provider, so every lookup returns the same instance for the life of the control. Callers
 * push data in through SetInitValues and Show, which run view model commands, while the
 * IsFlyoutOpen callback sends a navigation message. Messages coming back from the view are
 * received only between Loaded and Unloaded and are raised again as the control's public events.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using MahApps.Metro.Controls;
using TorleLor.Editor.Views;
using TorleLor.Editor.ViewModels;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Models;
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Controls.Information;

public partial class WorkspaceSettingsFlyout : System.Windows.Controls.UserControl, INotifyPropertyChanged
{
    #region Internal Declared ViewModels

    // Here I Declare the ViewModel for the Views
    private readonly IServiceProvider _ServiceProvider;

    #endregion

    #region Internal Declared Variables

    // Internal Declared Variables that are neither DependencyProperties and nor PropertyChangedCallbacks and need the Notify PropertyChanged Event Access for the MVVM Pattern
    private readonly IMessenger _Messenger;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// The container must be built before the messenger and view are resolved, because both come
    /// from it; the view becomes the control's only content.
    /// </summary>
    public WorkspaceSettingsFlyout()
    {
        // Init the Controls
        this.InitializeComponent();

        // Register the ViewModels
        this._ServiceProvider = InitDependencyContainer();

        // Create new Messenger Instance for the Workspace
        this._Messenger = this._ServiceProvider.GetRequiredService<IMessenger>();

        // Set the Content to the View
        this.Content = this._ServiceProvider.GetRequiredService<WorkspaceSettingsView>();
    }

    #endregion

    #region Public Events

    // Declare the Settings Saved Event and pass over the Settings
    public event EventHandler<SaveCurrentSettingsEventArgs>? SettingsSaved;

    // Declare the Open Cache Analysis Requested Event 
    public event EventHandler<OpenCacheAnalysisWindowEventArgs>? OpenCacheAnalysisRequest;

    // Declare the Save Current Editor Configuration Requested Event
    public event EventHandler<SaveCurrentEditorConfigurationEventArgs>? SaveCurrentEditorConfigurationRequest;

    #endregion

    #region Public Functions

    /// <summary>
    /// Resolves the same view model instance the container already holds; if the command's
    /// CanExecute returns false for these settings, the call does nothing.
    /// </summary>
    public void SetInitValues(WorkspaceSettings settings)
    {
        // Create the ViewModel
        WorkspaceSettingsViewModel viewModel = this._ServiceProvider.GetRequiredService<WorkspaceSettingsViewModel>();

        // Execute the Command
        ICommand command = viewModel.SetInitSettingsCommand;
        if (command.CanExecute(settings)) command.Execute(settings);
    }

    /// <summary>
    /// Navigation goes straight to the view model's command rather than through the messenger, so
    /// it works even before Loaded has registered any handlers.
    /// </summary>
    public void Show(WorkspaceSetting setting)
    {
        // Create the ViewModel
        WorkspaceSettingsViewModel viewModel = this._ServiceProvider.GetRequiredService<WorkspaceSettingsViewModel>();

        // Execute the Command
        ICommand command = viewModel.NavigateToSettingPageCommand;
        if (command.CanExecute(setting)) command.Execute(setting);
    }

    #endregion

    #region Private Functions

    // Init the Dependency Container
    private static IServiceProvider InitDependencyContainer()
    {
        // Create the Dependency Container
        IServiceCollection serviceCollection = new ServiceCollection();

        // Register the Messenger
        serviceCollection.AddSingleton<IMessenger>(new WeakReferenceMessenger());

        // Register the ViewModels
        RegisterViewModels(serviceCollection);

        // Register the Views
        RegisterViews(serviceCollection);

        // Build the Dependency Container
        return serviceCollection.BuildServiceProvider();
    }

    // Register the ViewModels
    private static void RegisterViewModels(IServiceCollection collection)
    {
        // Register the Main ViewModel
        collection.AddScoped<WorkspaceSettingsViewModel>();
    }

    // Register the Views
    private static void RegisterViews(IServiceCollection collection)
    {
        // Register the Main View
        collection.AddScoped<WorkspaceSettingsView>();
    }

    #endregion

    #region Dependency Properties and Events

    /// <summary>
    /// Defaults to false, so the callback runs only when the value actually changes, for example
    /// when a binding sets it to true.
    /// </summary>
    public static readonly DependencyProperty IsFlyoutOpenProperty = DependencyProperty.Register(nameof(IsFlyoutOpen), typeof(bool), typeof(WorkspaceSettingsFlyout), new PropertyMetadata(false, IsFlyoutOpenPropertyChanged));
    public bool IsFlyoutOpen
    {
        get => (bool)this.GetValue(IsFlyoutOpenProperty);
        set => this.SetValue(IsFlyoutOpenProperty, value);
    }

    // Is the IsFlyoutOpen Property Changed
    private static void IsFlyoutOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only a change to true sends navigation; closing the flyout sends nothing, and setting
        // true while already true does not fire the callback again.
        if (d is WorkspaceSettingsFlyout control && e.NewValue is bool value && value)
        {
            // Every opening resets the view to the configuration page, overriding any page chosen
            // earlier through Show.
            control._Messenger.Send(new NavigateToSettingsPageMessage(WorkspaceSetting.Overview));
        }
    }

    #endregion

    #region Property Changed Event Handler

    // Declare the Property Changed Event    
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Compares with object.Equals, so an equal value raises no PropertyChanged; any exception from
    /// the assignment or from a PropertyChanged handler is only written to debug output.
    /// </summary>
    protected void SetProperty<T>(ref T property, T value, [CallerMemberName] string propertyName = "")
    {
        try
        {
            // Check if the Property is already set
            if (Equals(property, value)) return;

            // Set the Property
            property = value;

            // Call the OnPropertyChanged Method
            OnPropertyChanged(propertyName);
        }
        catch (Exception exception)
        {
            // Return the Exception Message 
            System.Diagnostics.Debug.WriteLine(exception);
        }
    }

    /// <summary>
    /// The property name defaults to the calling member's name through CallerMemberName.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string property = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }
    #endregion

    #region Event Handler

    /// <summary>
    /// Registering the same recipient twice for one message type throws in the toolkit messenger,
    /// so each Loaded must be matched by an Unloaded before it runs again.
    /// </summary>
    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        // Register the Messenger
        this._Messenger.Register<SaveCurrentSettingsMessage>(this, this.HandleSaveCurrentSettingsMessage);

        // Register the Open Cache Analysis Request
        this._Messenger.Register<RequestToOpenCacheAnalysisWindowMessage>(this, this.HandleRequestToOpenCacheAnalysisWindowMessage);

        // Register the Save Current Editor Configuration Request
        this._Messenger.Register<SaveCurrentConfigurationMessage>(this, this.HandleSaveCurrentConfigurationMessage);
    }

    /// <summary>
    /// After this, messages sent by the view reach no recipient and are dropped, so events fire
    /// only while the control is in the visual tree.
    /// </summary>
    private void Control_Unloaded(object sender, RoutedEventArgs e)
    {
        // Unregister the Messenger 
        this._Messenger.Unregister<SaveCurrentSettingsMessage>(this);

        // Unregister the Open Cache Analysis Request
        this._Messenger.Unregister<RequestToOpenCacheAnalysisWindowMessage>(this);

        // Unregister the Save Current Editor Configuration Request
        this._Messenger.Unregister<SaveCurrentConfigurationMessage>(this);
    }

    /// <summary>
    /// The handler's first argument is the registered recipient, this control, not the sender of
    /// the message.
    /// </summary>
    private void HandleSaveCurrentSettingsMessage(object sender, SaveCurrentSettingsMessage m)
    {
        WorkspaceSettings settings = m.Settings;
        // Routed through OnSettingsSaved so the settings object carried by the message is passed
        // on unchanged inside the event arguments.
        this.OnSettingsSaved(settings);
    }

    private void HandleRequestToOpenCacheAnalysisWindowMessage(object sender, RequestToOpenCacheAnalysisWindowMessage m)
    {
        // The message carries nothing that is used, so the event arguments are created empty; with
        // no subscriber the request is ignored.
        this.OpenCacheAnalysisRequest?.Invoke(this, new OpenCacheAnalysisWindowEventArgs());
    }

    private void HandleSaveCurrentConfigurationMessage(object sender, SaveCurrentConfigurationMessage m)
    {
        // Like the cache request, this is forwarded with empty arguments, and nothing happens when
        // no handler is attached.
        this.SaveCurrentEditorConfigurationRequest?.Invoke(this, new SaveCurrentEditorConfigurationEventArgs());
    }

    // Declare the Event to Manage the saving of the settings in the WorkspaceViewModel
    protected void OnSettingsSaved(WorkspaceSettings settings)
    {
        // Raised synchronously on the thread that sent the message, so subscribers run before the
        // view's Send call returns.
        this.SettingsSaved?.Invoke(this, new SaveCurrentSettingsEventArgs(settings));
    }

    #endregion

}
