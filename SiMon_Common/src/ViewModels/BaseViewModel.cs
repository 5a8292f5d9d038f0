using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Messages;
using SiMon_Common.Utility;
using SiMon_Common.Enums;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Models;
using SiMon_Common.Messages.Async;
using System.Diagnostics;

namespace SiMon_Common.ViewModels
{
    public abstract partial class BaseViewModel : ObservableRecipient, IViewModel
    {
        protected static readonly Random RandomGenerator = new();

        protected BaseViewModel(IMessenger messenger) : base(messenger)
        {
            // Activating in the constructor registers message handlers immediately, so recipients
            // receive messages without a separate activation step.
            IsActive = true;
            // Fallback title is the runtime type name; derived classes override ViewModelTitle for
            // readable text.
            ViewModelTitle = GetType().Name;
            ShowViewModelTitle = true;
        }


        public virtual string ViewModelTitle { get; protected set; }

        public virtual bool ShowViewModelTitle { get; protected set; }


        /// <summary>
        /// Notifies root view model to switch the current view.
        /// </summary>
        /// <param name="targetType">Type of the target to switch to.</param>
        [RelayCommand]
        private void SwitchView(Type targetType) => SwitchView(targetType, null, false);


        /// <summary>
        /// Notifies root view model to switch the current view to one of previously opened.
        /// </summary>
        [RelayCommand]
        protected void NavigateBack(object payload = null) => Messenger.Send(new NavigateBackMessage(payload));


        /// <summary>
        /// Forces the software to break on next line, if debugger is attached.
        /// </summary>
        [RelayCommand]
        protected void HitBreakpoint()
        {
            // Without this guard, Debugger.Break could prompt to launch a debugger or terminate
            // the process when none is attached.
            if (!Debugger.IsAttached) { return; }
            Debugger.Break();
        }

        /// <summary>
        /// Default empty command binding, for when multiple commands are needed for one method call.
        /// </summary>
        [RelayCommand]
        protected void DoNothing()
        {
            // The trace line makes it visible in logs that the placeholder binding fired.
            Trace.TraceInformation("Nothing happened");
        }

        /// <summary>
        /// Notifies root view model to switch the current view.
        /// </summary>
        /// <param name="payload">Additional argument that will be passed to target view model OnNavigation method.</param>
        /// <param name="canNavigateBack">When true, adds current view to view stack, which allows to navigate back at any time.</param>
        /// <typeparam name="TTarget">Type of the target to switch to.</typeparam>
        protected void SwitchView<TTarget>(object payload = null, bool canNavigateBack = false)
            where TTarget : BaseViewModel
        {
            var targetType = typeof(TTarget);
            // Generic form only adds the BaseViewModel constraint at compile time; both paths send
            // the same message.
            SwitchView(targetType, payload, canNavigateBack);
        }

        /// <summary>
        /// Notifies root view model to switch the current view.
        /// </summary>
        /// <param name="targetType">Type of the target to switch to.</param>
        /// <param name="payload">Additional argument that will be passed to target view model OnNavigation method.</param>
        /// <param name="canNavigateBack">When true, adds current view to view stack, which allows to navigate back at any time.</param>
        protected void SwitchView(Type targetType, object payload, bool canNavigateBack = false)
        {
            // Fire-and-forget: the root view model performs the switch, this method does not wait
            // for or confirm it.
            Messenger.Send(new SwitchViewMessage(targetType, payload, canNavigateBack));
        }


        /// <summary>
        /// Notifies root view model to switch the current view.
        /// </summary>
        /// <typeparam name="TTarget">Type of the target to switch to.</typeparam>
        /// <param name="payload">Additional argument that will be passed to target view model OnNavigation method.</param>
        /// <param name="canNavigateBack">When true, adds current view to view stack, which allows to navigate back at any time.</param>
        protected async Task SwitchViewAsync<TTarget>(object payload = null, bool canNavigateBack = false)
            where TTarget : BaseViewModel
        {
            var type = typeof(TTarget);
            await SwitchViewAsync(type, payload, canNavigateBack);
        }

        /// <summary>
        /// Notifies root view model to switch the current view.
        /// </summary>
        /// <param name="targetType">Type of the target to switch to.</param>
        /// <param name="payload">Additional argument that will be passed to target view model OnNavigation method.</param>
        /// <param name="canNavigateBack">When true, adds current view to view stack, which allows to navigate back at any time.</param>
        protected async Task SwitchViewAsync(Type targetType, object payload = null, bool canNavigateBack = false)
        {
            // Awaits the reply carried by the async message, so callers continue only after the
            // receiver completes the switch.
            await Messenger.Send(new SwitchViewMessageAsync(targetType, payload, canNavigateBack));
        }


        /// <summary>
        /// This method is called when view model is being navigated to.
        /// </summary>
        /// <param name="payload">Additional argument passed during SwitchView call.</param>
        public virtual void OnNavigation(object payload)
        {
        }

        /// <summary>
        /// This method is called when view model is being navigated away from.
        /// </summary>
        public virtual void OnAwayNavigation()
        {
        }


        /// <summary>
        /// This method is called after going back to view when NavigateBack was called by child view.
        /// </summary>
        /// <param name="payload">Additional argument passed during NavigateBack call.</param>
        public virtual void OnNavigationAfterBackNavigation(object payload)
        {
        }

        /// <summary>
        /// Runs synchronously; the Task wrapper only lets callers await it alongside other async
        /// work.
        /// </summary>
        protected async Task SendBusyAsync(bool isBusy, string message = "")
        {
            SendBusy(isBusy, message);
            await Task.CompletedTask;
        }

        protected void SendBusy(bool isBusy, string message)
        {
            // The trailing false and empty string are fixed for every busy message sent from here.
            Messenger.Send(new BusyMessage(isBusy, message, false, ""));
        }


        /// <summary>
        /// Same synchronous behaviour as SendBusyAsync, but sends the lighter indication message
        /// instead of a full busy message.
        /// </summary>
        protected async Task SendBusyIndicationAsync(bool isBusy, string message = "")
        {
            SendBusyIndication(isBusy, message);
            await Task.CompletedTask;
        }

        protected void SendBusyIndication(bool isBusy, string message)
        {
            Messenger.Send(new BusyIndicationMessage(isBusy, message));
        }


        /// <summary>
        /// Creates menu to be inserted into main menu while this view model is active.
        /// </summary>
        public virtual List<MenuItemData> GetViewModelMenu()
        {
            // Returns a fresh empty list on each call, so callers may modify it without affecting
            // other calls.
            return [];
        }

        /// <summary>
        /// Placeholder target for menu entries that have no real handler; it only logs a warning.
        /// </summary>
        [RelayCommand]
        private void NotSet(MenuItemData? menuItem)
        {
            // A null parameter is ignored silently rather than logged.
            if (menuItem is null) { return; }

            Trace.TraceWarning($"Main menu command '{menuItem.DisplayValue}' was executed, but has no handler yet");
        }

        protected static CommandArgs NavigationTarget<T>() where T : BaseViewModel
        {
            // The target type becomes the command parameter, matching the Type argument of the
            // SwitchView command.
            return CommandArgs.WithCommandParameter(typeof(T));
        }

        protected static CommandArgs NavigationTargetWithIcon<T>(MenuIconKind iconKind) where T : BaseViewModel
        {
            var commandArgs = CommandArgs.WithCommandParameter(typeof(T));
            // Icon is set after construction because the factory only accepts the command
            // parameter.
            commandArgs.Icon = iconKind;
            return commandArgs;
        }

        protected static CommandArgs Shortcut(string shortcut)
        {
            return CommandArgs.WithShortcut(shortcut);
        }

        protected static CommandArgs ShortcutWithIcon(string shortcut, MenuIconKind iconKind)
        {
            var commandArgs = CommandArgs.WithShortcut(shortcut);
            // Same pattern as NavigationTargetWithIcon: create with the shortcut, then attach the
            // icon.
            commandArgs.Icon = iconKind;
            return commandArgs;
        }

    }
    
}
