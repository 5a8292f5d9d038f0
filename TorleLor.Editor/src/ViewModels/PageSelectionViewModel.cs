using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces;
using SiMon_Common.ViewModels;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using System.Collections.ObjectModel;

namespace TorleLor.Editor.ViewModels
{
    public partial class PageSelectionViewModel : BaseViewModel,
        IDialogViewModel<EditorPage>
    {
        public PageSelectionViewModel(IPageService pageService, IMessenger messenger) : base(messenger)
        {
            // The service's collection is shared rather than copied, so pages added or removed
            // there show up in this dialog.
            AvailablePages = pageService.AvailablePages;
        }

        /// <summary>
        /// The currently selected page.
        /// </summary>
        [ObservableProperty]
        private EditorPage? _SelectedPage;

        /// <summary>
        /// The collection of available pages.
        /// </summary>
        public ObservableCollection<EditorPage> AvailablePages { get; }

        public override string ViewModelTitle => "Select page";

        #region Methods

        [RelayCommand]
        private void SelectPage(EditorPage? page)
        {
            // A null page is ignored: the selection stays unchanged and no event fires.
            if (page is null) return;
            SelectedPage = page;
            // Selecting accepts at once; there is no separate confirm step.
            InputAccepted?.Invoke(this, page);
        }

        /// <summary>
        /// Cancels the selection operation.
        /// </summary>
        [RelayCommand]
        public void Cancel()
        {
            // SelectedPage is kept as it is, and no window close message is sent, unlike the
            // import dialog.
            InputCancelled?.Invoke(this, EventArgs.Empty);
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// Event triggered when the input has been canceled.
        /// </summary>
        public event EventHandler? InputCancelled;

        /// <summary>
        /// Event triggered when the input has been accepted.
        /// </summary>
        public event EventHandler<EditorPage>? InputAccepted;

        #endregion Events
    }
}
