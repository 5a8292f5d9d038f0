/*
 * Acts as the application shell: it shows one active screen at a time, keeps a history for going
 * back, and holds the toast and busy-overlay state. Switch, back, toast and busy messages reach
 * the Receive handlers, which forward navigation to HandleSwitchContent or HandleNavigateBack. A
 * switch resolves the target screen from the service provider, tells the old screen it is being
 * left, copies the new screen's title and menu, updates the history and then calls the new
 * screen's OnNavigation. Each change of ActiveViewModel also broadcasts a SwitchedViewMessage
 * through the dispatcher.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;
using SiMon_Common.ViewModels;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class MainViewModel : SimulationClientBaseViewModel,
        IRecipient<SwitchViewMessage>,
        IRecipient<SwitchViewMessageAsync>,
        IRecipient<NavigateBackMessage>,
        IRecipient<ToastMessage>,
        IRecipient<BusyMessage>,
        IRecipient<BusyIndicationMessage>
    {
        /// <summary>
        /// Used to run view switches and the SwitchedViewMessage broadcast through the dispatcher
        /// instead of on the caller's thread.
        /// </summary>
        private readonly IDispatcherService _Dispatcher;
        private readonly IServiceProvider _Provider;

        #region Declarations
        /// <summary>
        /// Holds screens that were left by a switch made with canNavigateBack set. The top entry is
        /// the screen a back navigation restores. Any switch without canNavigateBack empties it.
        /// </summary>
        private readonly Stack<IViewModel> _BackNavigationStack = new();

        [ObservableProperty]
        private bool _IsToastVisible;

        [ObservableProperty]
        private bool _IsBusy;

        [ObservableProperty]
        private bool _HasActiveBusyIndication;

        [ObservableProperty]
        private string _ToastMessage = string.Empty;

        [ObservableProperty]
        private string _BusyMessage = string.Empty;

        [ObservableProperty]
        private string _BusyIndicationMessage = string.Empty;

        [ObservableProperty]
        private bool _CanNavigateBack;


        [ObservableProperty]
        private bool _ShowActiveViewModelTitle = true;

        [ObservableProperty]
        private string _CurrentActiveViewModelTitle = "";

        /// <summary>
        /// Each assignment runs OnActiveViewModelChanged, which announces the new screen's type.
        /// </summary>
        [ObservableProperty]
        private IViewModel _ActiveViewModel;

        [ObservableProperty]
        private IModalDialogControllerViewModel _ModalDialogControllerViewModel;

        [ObservableProperty]
        private INavigationViewModel _NavigationViewModel;

        [ObservableProperty]
        private IMainMenuViewModel _MainTopMenuViewModel;

        [ObservableProperty]
        private IStatusBarViewModel _StatusBarViewModel;      


        #endregion
        #region Constructor
        public MainViewModel(IDispatcherService dispatcher, System.IServiceProvider provider, ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService)
            : base(apiService, settingsService,communicationService)
        {
            _Dispatcher = dispatcher;
            _Provider = provider;

            // These child view models are resolved once here and kept for the life of the shell.
            ModalDialogControllerViewModel = _Provider.GetRequiredService<IModalDialogControllerViewModel>();
            NavigationViewModel = _Provider.GetRequiredService<INavigationViewModel>();
            MainTopMenuViewModel = _Provider.GetRequiredService<IMainMenuViewModel>();
            StatusBarViewModel = _Provider.GetRequiredService<IStatusBarViewModel>();

            // Opens on StartUpViewModel with an empty history. If the provider yields no
            // IViewModel for that type, no screen is shown.
            HandleSwitchContent(typeof(StartUpViewModel));


        }

        #endregion

        #region Implemntation of IRecipient
        public void Receive(SwitchViewMessage message)
        {
            HandleSwitchContent(message.TargetType, message.Payload, message.CanNavigateBack);
        }
        public void Receive(SwitchViewMessageAsync message)
        {
            // The reply task finishes with true once the dispatcher has run the switch. It is true
            // even when the target type resolved to nothing.
            message.Reply(HandleSwitchContentAsync(message.TargetType, message.Payload, message.CanNavigateBack));
        }
        public void Receive(NavigateBackMessage message)
        {
            HandleNavigateBack(message.Payload);
        }

        public void Receive(ToastMessage message)
        {
            // No code here sets IsToastVisible back to false.
            IsToastVisible = true;
            ToastMessage = message.Message;
        }

        public void Receive(BusyMessage message)
        {
            IsBusy = message.IsBusy;
            BusyMessage = message.Message;
        }

        public void Receive(BusyIndicationMessage message)
        {
            HasActiveBusyIndication = message.IsBusy;
            BusyIndicationMessage = message.Message;
        }

        #endregion
        #region Private Methods

        private async Task<bool> HandleSwitchContentAsync(Type viewModelType, object payload = null, bool canNavigateBack = false)
        {
            await _Dispatcher.InvokeAsync(() => HandleSwitchContent(viewModelType, payload, canNavigateBack));
            return true;
        }
        /// <summary>
        /// Resolves the target type through the provider. A null result or a non-IViewModel leaves
        /// the current screen and the history untouched. Example: switching A to B with
        /// canNavigateBack true pushes A, so the stack is [A]; then switching B to C with false
        /// clears it.
        /// </summary>
        private void HandleSwitchContent(Type viewModelType, object payload = null, bool canNavigateBack = false)
        {
            if (_Provider.GetService(viewModelType) is IViewModel viewModel)
            {
                var previousViewModel = ActiveViewModel;
                previousViewModel?.OnAwayNavigation();

                ActiveViewModel = viewModel;
                CurrentActiveViewModelTitle = viewModel.ViewModelTitle;
                ShowActiveViewModelTitle = viewModel.ShowViewModelTitle;
                var newMenuItems = viewModel.GetViewModelMenu();
                UpdateViewModelMenu(newMenuItems);

                // On the very first switch there is no previous screen, so the history is cleared
                // even when canNavigateBack is true.
                if (previousViewModel != null && canNavigateBack)
                {
                    _BackNavigationStack.Push(previousViewModel);
                    CanNavigateBack = true;
                }
                else
                {
                    _BackNavigationStack.Clear();
                    CanNavigateBack = false;
                }

                // Runs after the history is updated, so a screen that navigates back from its
                // OnNavigation returns to the screen it was opened from.
                viewModel.OnNavigation(payload);
            }
        }
        private void HandleNavigateBack(object payload = null)
        {
            // With an empty history nothing changes except making sure the back flag is off.
            if (!_BackNavigationStack.TryPop(out var previousVm))
            {
                CanNavigateBack = false;
                return;
            }


            // Going back tells the screen being left first, then broadcasts the restored screen's menu.
            ActiveViewModel?.OnAwayNavigation();
            ActiveViewModel = previousVm;


            CurrentActiveViewModelTitle = previousVm.ViewModelTitle;
            ShowActiveViewModelTitle = previousVm.ShowViewModelTitle;
            UpdateViewModelMenu(previousVm.GetViewModelMenu());

            // A restored screen gets OnNavigationAfterBackNavigation rather than OnNavigation, so
            // it can tell a return apart from a fresh arrival.
            previousVm.OnNavigationAfterBackNavigation(payload);

            // Example: with A and B stacked, the first back pops B and leaves one entry, so the
            // flag stays on. The next back pops A and turns the flag off.
            if (_BackNavigationStack.Count == 0)
            {
                CanNavigateBack = false;
            }
        }
        /// <summary>
        /// The shell does not draw menus itself. It sends the list out so other recipients can show
        /// the active screen's items.
        /// </summary>
        private void UpdateViewModelMenu(List<MenuItemData> menuItems)
        {
            Messenger.Send(new UpdateViewModelMenuItemsMessage(menuItems));
        } 
        #endregion

        #region Overrides

        public override string ViewModelTitle => "Main";


        /// <summary>
        /// Generated change hook for ActiveViewModel. A null screen sends nothing. The send goes
        /// through the dispatcher's synchronous Invoke, so recipients run before the switch
        /// continues.
        /// </summary>
        partial void OnActiveViewModelChanged(IViewModel value)
        {
            var viewModelType = value?.GetType();
            if (viewModelType == null) return;

            _Dispatcher.Invoke(() => Messenger.Send(new SwitchedViewMessage(viewModelType)));

        }
        #endregion
    }

}
