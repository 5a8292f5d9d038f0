/*
 * Keeps the tab strip of open editor pages and mirrors every addition and removal into the shared
 * active-pages service, which tracks which pages are open and which view model owns each. Pages
 * come in through messenger messages. Removals come from the close and clear paths. Both go
 * through ActivePages_CollectionChanged, so the service stays in step only while items pass
 * through that collection. Selecting a tab flags the wrapper, asks for its workspace to be opened
 * and logs an activity. Highlight requests act only on pages this instance registered under its
 * Id.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace TorleLor.Editor.ViewModels
{
    public partial class ActivePagesViewModel
		: ObservableRecipient, IActivePagesMasterViewModel, IActivePagesViewModel,
		IRecipient<HighlightPageMessage>,
		IRecipient<AddPageToActivePagesMessage>,
		IRecipient<ClearActivePagesMessage>
	{
		#region Constructor
		public ActivePagesViewModel(IActivePagesService activePagesService,
			IMessenger messenger)
			: base(messenger)
		{

			// This Id is the key stored through RegisterParent and compared in
			// HighlightActivePage, so it must stay fixed for the instance's lifetime.
			Id = "ActivePageMaster";

			_ActivePagesService = activePagesService;

			// Activating the ObservableRecipient registers the IRecipient handlers below with the
			// messenger, so no messages arrive before this line.
			IsActive = true;

			foreach (EditorPageWrapper page in ActivePages)
			{
				page.PropertyChanged -= ActivePage_PropertyChanged;
				page.PropertyChanged += ActivePage_PropertyChanged;
			}

            ActivePages.CollectionChanged += ActivePages_CollectionChanged;
		}
		#endregion


		#region Fields
		private readonly IActivePagesService _ActivePagesService;
		#endregion


		#region Properties
		public ObservableCollection<EditorPageWrapper> ActivePages { get; } = [];

		public string Id {  get; }

		[ObservableProperty]
		private EditorPageWrapper? _SelectedActivePage;
		/// <summary>
		/// Generated by the toolkit for SelectedActivePage. Setting null only clears the old flag
		/// and opens no workspace.
		/// </summary>
		partial void OnSelectedActivePageChanged(EditorPageWrapper? oldValue, EditorPageWrapper? newValue)
		{
			if (oldValue != null) { oldValue.IsCurrentlySelected = false; }

			if (newValue == null) { return; }

			newValue.IsCurrentlySelected = true;

			Messenger.Send(new OpenWorkspaceForEditorPageMessage(newValue));

			SendActivity($"New page: {newValue.Header}", MessagePriority.User);
		}
		#endregion


		#region RelayCommands
		[RelayCommand]
		private void OpenPageProperties(EditorPageWrapper? item)
		{
			EditorPage? page = item?.Page;
			if (page == null) { return; }

			Messenger.Send(new OpenEditorSettingsFlyoutMessage(EditorSettingsFlyoutMenuType.PageProperties, page));
		}

		[RelayCommand]
		private void ClearPage(EditorPageWrapper? item)
		{
			if (item == null) { return; }

			Messenger.Send(new ClearPageMessage(item));
		}

		[RelayCommand]
		private void Test()
		{
		}

		[RelayCommand]
		private void TestNormalClick()
		{
            SelectedActivePage = ActivePages.First();
		}

		[RelayCommand]
        private void ExportPage(EditorPageWrapper? item)
        {
			EditorPage? page = item?.Page;
			if (page == null) { return; }

			Messenger.Send(new ExportPageMessage(page));
        }

		[RelayCommand]
		private void ClosePage(EditorPageWrapper? item)
		{
			if (item == null) { return; }
			// The global configuration tab cannot be closed. Any other removal raises
			// CollectionChanged, which unhooks and unregisters the page.
			if (item.IsGlobalConfiguration) { return; }

			ActivePages.Remove(item);
		}
		#endregion

		#region EventHandling
		/// <summary>
		/// Adds and removes are applied per item from NewItems and OldItems. A Reset event, as
		/// raised by ObservableCollection.Clear, carries neither, so it would leave the service out
		/// of step.
		/// </summary>
		private void ActivePages_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			Trace.TraceInformation($"Tab container for pages now has {ActivePages.Count} items");
			SendActivity($"Tab now contains {ActivePages.Count} items");

            IEnumerable<EditorPageWrapper>? newItems = e.NewItems?.OfType<EditorPageWrapper>();
            IEnumerable<EditorPageWrapper>? oldItems = e.OldItems?.OfType<EditorPageWrapper>();

            if (newItems != null)
			{
				foreach (EditorPageWrapper item in newItems)
				{
					item.PropertyChanged += ActivePage_PropertyChanged;

					_ActivePagesService.AddToActivePages(item);
					_ActivePagesService.RegisterParent(item, Id);
				}
			}

			if (oldItems != null)
			{
				foreach (EditorPageWrapper item in oldItems)
				{
					item.PropertyChanged -= ActivePage_PropertyChanged;

					_ActivePagesService.RemoveFromActivePages(item);
					_ActivePagesService.UnregisterParent(item, Id);
				}
			}
		}
		/// <summary>
		/// Only changes to IsCurrentlySelected are traced, and every other property is ignored.
		/// </summary>
		private void ActivePage_PropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			if (sender is not EditorPageWrapper pageWrapper) { return; }

			string? propertyName = e.PropertyName;
			if (string.IsNullOrWhiteSpace(propertyName)) { return; }

			if (propertyName.Equals(nameof(pageWrapper.IsCurrentlySelected)))
			{
				string verb = pageWrapper.IsCurrentlySelected ? "selected" : "unselected";
				if (pageWrapper.WorkspaceType == Enums.WorkspaceType.GlobalConfiguration)
				{
					Trace.TraceInformation($"Global configuration was {verb}");
				}
				else
				{
					Trace.TraceInformation($"Page {pageWrapper.Header} was {verb}");
				}
			}
		}
		#endregion


		#region MessageReceivers
		public void Receive(AddPageToActivePagesMessage message)
		{
			EditorPageWrapper newPageWrapper = message.PageWrapper;

			// The service is shared, so a page already open in any owner is not added a second
			// time.
			if (_ActivePagesService.ContainsActivePage(newPageWrapper))
			{
				// already loaded
				return;
			}

			ActivePages.Add(newPageWrapper);
		}
		public void Receive(HighlightPageMessage message)
		{
			HighlightActivePage(message.PageWrapper);
		}

		public void Receive(ClearActivePagesMessage message)
		{
			if (ActivePages == null) { return; }
			if (ActivePages.Count <= 0) { return; }

			// Removing one item at a time from a copy avoids changing the collection while it is
			// enumerated. It also gives each removal its own OldItems event, which Clear() would
			// not.
			foreach (EditorPageWrapper wrapper in ActivePages.ToList())
			{
				ActivePages.Remove(wrapper);
			}
        }
		#endregion

		#region ActivePages
		/// <summary>
		/// First looks the page up in the service, then checks that this instance owns it. It then
		/// clears every tab's flag and selects the matching wrapper from its own collection.
		/// Setting SelectedActivePage also runs OnSelectedActivePageChanged, which opens the
		/// workspace.
		/// </summary>
		private void HighlightActivePage(EditorPageWrapper wrapper)
		{
			EditorPageWrapper? activeContainingPage = _ActivePagesService.FindActivePage(wrapper.WorkspaceType, wrapper.Page);
			if (activeContainingPage == null) { return; }

			// do we own the page?
			if (!_ActivePagesService.TryGetParent(wrapper, out string? parentId) ) { return; }
			if (parentId != Id) { return; }



			// step through open pages and mark them as not selected
			foreach (EditorPageWrapper pageWrapper in ActivePages)
			{
				pageWrapper.IsCurrentlySelected = false;
			}

			// mark the page we want to highlight as selected
			activeContainingPage.IsCurrentlySelected = true;

			// mark the wrapper we have as selected as well so we can scroll it into view
			EditorPageWrapper? foundWrapper = _ActivePagesService.FindActivePage(ActivePages, wrapper.WorkspaceType, wrapper.Page);
			if (foundWrapper == null) { return; }

			SelectedActivePage = foundWrapper;
		}
		#endregion


		#region ActivityLogging
		/// <summary>
		/// Wraps the text in an activity message for the editor's activity log, with Default
		/// priority unless the caller raises it, as selection changes do with User.
		/// </summary>
		public void SendActivity(
			   string text,
			   MessagePriority priority = MessagePriority.Default)
		{
			AddMessageToEditorActivityMessage message = new(text, priority: priority);

			Messenger.Send(message);
		}
		#endregion
	}
}
