/*
 * Dialog view model that shows one action history item passed in through navigation. A payload
 * that is not an OpenEditorActionDetailsMessage, or one without an item, clears Item and raises
 * InputCancelled so the host can close the dialog.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces;
using SiMon_Common.ViewModels;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models.History;

namespace TorleLor.Editor.ViewModels.Dialogs
{
	public partial class EditorActionHistoryItemDetailsViewModel : BaseViewModel, IDialogViewModel
    {
        protected readonly IMessenger _Messenger;

		[ObservableProperty()]
        private EditorActionHistoryItem? _Item;

        public EditorActionHistoryItemDetailsViewModel(IMessenger messenger) : base(messenger)
        {
			_Messenger = messenger;
		}

		public override void OnNavigation(object? payload)
        {
        	base.OnNavigation(payload);

            if (payload is not OpenEditorActionDetailsMessage message
                || message.Item is null)
            {
                // CleanUp runs before the event, so InputCancelled handlers already see Item as
                // null.
                CancelInput();
                return;
            }

            Item = message.Item;
        }

        public event EventHandler? InputCancelled;

        protected void CancelInput()
        {
			CleanUp();

            InputCancelled?.Invoke(this, EventArgs.Empty);
        }

        public override string ViewModelTitle => "Action history details";

		private void CleanUp()
        {
            Item = null;
        }
    }
}
