/*
 * Tracks which item flyout is shown and whether it is open, driven by messenger messages and the
 * SwitchFlyout and CloseFlyout commands. Opening and switching both go through
 * HandleFlyoutSwitching. It swaps in the flyout view model from the manager service, copies its
 * header and icon, and returns the open state to apply. The activity information type opens a
 * separate window through the window host service instead.
 */
namespace TorleLor.Editor.ViewModels.Flyouts
{
	#region Using Directives

	using CommunityToolkit.Mvvm.ComponentModel;
	using CommunityToolkit.Mvvm.Input;
	using CommunityToolkit.Mvvm.Messaging;
	using SiMon_Common.Enums;
	using TorleLor.Editor.Enums.Flyout;
	using TorleLor.Editor.Interfaces;
	using TorleLor.Editor.Interfaces.Services;
	using TorleLor.Editor.Interfaces.ViewModels;
	using TorleLor.Editor.Messages;

	#endregion

	public partial class EditorItemFlyoutMenuViewModel : ObservableRecipient, IEditorItemFlyoutMenuViewModel, 
		IRecipient<OpenEditorItemFlyoutMessage>, IRecipient<SetWorkspaceManagerMessage>, IRecipient<CloseEditorItemFlyoutMessage>
	{
		public EditorItemFlyoutMenuViewModel(IEditorItemFlyoutViewModelManagerService flyoutViewModelManagerService,
			IEditorWindowHostService windowHostService, IMessenger messenger) : base(messenger)
		{
			_FlyoutViewModelManagerService = flyoutViewModelManagerService;
			_WindowHostService = windowHostService;

			// Activating the recipient registers its IRecipient handlers with the messenger, so
			// messages are received only from this point on.
			IsActive = true;

			// Starting with the service's empty view model keeps CurrentFlyout non-null before any
			// switch.
			CurrentFlyout = _FlyoutViewModelManagerService.EmptyViewModel;
		}

		private readonly IEditorItemFlyoutViewModelManagerService _FlyoutViewModelManagerService;
		private readonly IEditorWindowHostService _WindowHostService;

		#region Observable properties

		[ObservableProperty]
		public partial IEditorWorkspaceManager? WorkspaceManager { get; set; }

		[ObservableProperty]
		public partial IFlyoutViewModel CurrentFlyout { get; set; }

		[ObservableProperty]
		public partial EditorItemFlyoutMenuType CurrentFlyoutType { get; set; }

		[ObservableProperty]
		public partial bool IsFlyoutOpen { get; set; }

		[ObservableProperty]
		public partial string CurrentFlyoutHeader { get; set; } = string.Empty;

		[ObservableProperty]
		public partial DialogIconKind CurrentFlyoutHeaderIcon { get; set; }

		#endregion

		#region Messenger

		public void Receive(OpenEditorItemFlyoutMessage message)
		{
			// Passing OpenIfClosed lets a sender switch content without opening a closed flyout.
			var stateChanged = HandleFlyoutSwitching(message.MenuType, message.OpenIfClosed);
			IsFlyoutOpen = stateChanged;
		}

		public void Receive(OpenActivityLogMessage message)
		{
			// Simulate switching to activity log, but then immediately reset the "flyout" to close.
			// This is because I do not (yet) have a good way to check this through a message, and I
			// do not yet want command bindings inside code.
			HandleFlyoutSwitching(EditorItemFlyoutMenuType.ActivityInformation);
			IsFlyoutOpen = !message.CloseAllFlyouts;
		}

		public void Receive(SetWorkspaceManagerMessage message)
		{
			RegisterWorkspaceManager(message.Manager);
		}

		public async void Receive(CloseEditorItemFlyoutMessage message)
		{
			await CloseFlyout();
		}

		public void RegisterWorkspaceManager(IEditorWorkspaceManager manager)
		{
			// Each flyout from the service gets the same manager, so all of them share the
			// workspace this menu holds.
			WorkspaceManager = manager;

			var flyouts = _FlyoutViewModelManagerService.GetAll();
			foreach (var flyout in flyouts) flyout.RegisterWorkspaceManager(manager);
		}

		#endregion

		#region Commands

		[RelayCommand]
		private void SwitchFlyout(EditorItemFlyoutMenuType type)
		{
			IsFlyoutOpen = HandleFlyoutSwitching(type);
		}

		private bool HandleFlyoutSwitching(EditorItemFlyoutMenuType type, bool openIfClosed = true)
		{
			// If this is the activity log, we should open a dedicataed window instead of a flyout.
			if (type == EditorItemFlyoutMenuType.ActivityInformation)
			{
				_WindowHostService.OpenEditorActivityLog();
				return false;
			}

			// Determine if this switch will toggle the flyout state, regardless
			// of what the current "open" state is.
			var stateChanged = IsFlyoutOpen;

			// Choosing the type already shown toggles the open state, and openIfClosed is ignored;
			// for example, an open flyout chosen again returns false and closes.
			if (CurrentFlyoutType == type) return !stateChanged;

			var flyoutModel = _FlyoutViewModelManagerService.GetFlyoutByType(type);
			// An unknown type returns false, so the caller closes the flyout and the previous
			// content stays in place.
			if (flyoutModel == null) return false;

			CurrentFlyout = flyoutModel;
			CurrentFlyoutHeader = flyoutModel.FlyoutHeader;
			CurrentFlyoutHeaderIcon = flyoutModel.FlyoutHeaderIcon;
			CurrentFlyoutType = type;

			// After a real switch, a closed flyout opens only when openIfClosed is true, while an
			// open flyout stays open with the new content.
			if (!stateChanged && openIfClosed) return true;
			else return stateChanged;
		}

		[RelayCommand]
		private async Task CloseFlyout()
		{
			IsFlyoutOpen = false;
			await Task.CompletedTask;
		}

		#endregion
	}
}
