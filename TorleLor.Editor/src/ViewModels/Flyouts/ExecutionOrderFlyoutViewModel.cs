namespace TorleLor.Editor.ViewModels.Flyouts
{
	#region Using Directives

	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Diagnostics;
	using CommunityToolkit.Mvvm.ComponentModel;
	using CommunityToolkit.Mvvm.Messaging;
	using SiMon_Common.Enums;
	using SiMon_Common.Interfaces;
	using TorleLor.Editor.Messages;
	using TorleLor.Editor.Models;

	#endregion

	public partial class ExecutionOrderFlyoutViewModel : MenuFlyoutViewModel
	{
		public ExecutionOrderFlyoutViewModel(IMessenger messenger) : base(messenger)
		{

		}

		public override string FlyoutHeader => "Execution order";

		public override DialogIconKind FlyoutHeaderIcon => DialogIconKind.Edit_Size1;

		public override Task<bool> CanClose()
		{
			// Sending an empty list clears any highlight left by the selected macro before the
			// flyout closes.
			var message = new HighlightPageItemsMessage([]);
			Messenger.Send(message);

			return base.CanClose();
		}

		#region Observable properties

		[ObservableProperty]
		public partial EditorPage? CurrentPage { get; set; } = null;

		[ObservableProperty]
		public partial ObservableCollection<IOrderableElement> PageMacros { get; set; } = [];

		[ObservableProperty]
		public partial IOrderableElement? SelectedItem { get; set; } = null;

		partial void OnSelectedItemChanged(IOrderableElement? value)
		{
			Trace.TraceInformation($"Selected item is now: {value?.DisplayValue}, attempt to highlight");

			// Only ExecutionOrderHelper entries carry page data to highlight; null or other
			// elements leave the highlight unchanged.
			if (value is not ExecutionOrderHelper orderHelper) return;

			var message = new HighlightPageItemsMessage([orderHelper.Data]);
			Messenger.Send(message);
		}

		#endregion

		#region Entering/closing the flyout

		public override async Task<bool> InitialiseFlyoutData(object? data = null)
		{
			// Anything other than an EditorPage is rejected with false and nothing is loaded.
			if (data is not EditorPage page) return false;

			// Unpack relevant data.
			LoadOrderableItems(page);

			// Ensure this method can just return true since we do not do something asynchronously.
			await Task.CompletedTask;
			return true;
		}

		#endregion

		private readonly Dictionary<Guid, ExecutionOrderHelper> _AddedMacros = [];

		private EditorItemCache? _CurrentCache;

		/// <summary>
		///		Unpacks the provided page and extracts the available orderable items.
		/// </summary>
		/// <param name="page"></param>
		private void LoadOrderableItems(EditorPage? page)
		{
			// Ignore a useless page load attempt.
			if (page is null)
			{
				// A null page closes the settings flyout with checks skipped.
				ClosePagePropertiesFlyout(true);
				return;
			}

			// Only set the current page after the page check has completed.
			CurrentPage = page;

			// Retrieve the cache through the page.
			var cache = page.LoadedCache;
			// With no cache the page is still set, but the macro list and listener keep their
			// previous state.
			if (cache is null)
			{
				Trace.TraceWarning("Cache was null");
				return;
			}

			// Stop listening to the previously loaded cache.
			if (_CurrentCache is not null) _CurrentCache.PropertyChanged -= EditorItemCache_PropertyChanged;

			// Ensure we actually make use of the latest cache.
			_CurrentCache = cache;

			cache.PropertyChanged += EditorItemCache_PropertyChanged;

			FillOrderElementCollection(cache);
		}

		private void ClosePagePropertiesFlyout(bool closeWithoutChecks = false)
		{
			// It is currently safe to call the close without referencing back
			// to this flyout, but in order to avoid memory leaks etc. it is better
			// to invert the control.
			var message = new CloseEditorSettingsFlyoutMessage(closeWithoutChecks);
			Messenger.Send(message);
		}

		/// <summary>
		/// Fills the <see cref="PageMacros"/> collection.
		/// </summary>
		private void FillOrderElementCollection(EditorItemCache editorItemCache, bool clearCollections = true)
		{
			// Clearing is needed because _AddedMacros.Add throws on a key that is already present.
			if (clearCollections)
			{
				_AddedMacros.Clear();
				PageMacros.Clear();
			}

			// The list follows MacroData's enumeration order, which is the order the flyout shows
			// as execution order.
			foreach (var (key, value) in editorItemCache.MacroData)
			{
				var newHelper = new ExecutionOrderHelper(editorItemCache, value);

				PageMacros.Add(newHelper);

				_AddedMacros.Add(key, newHelper);
			}
		}

		private void EditorItemCache_PropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			if (sender is not EditorItemCache cache) return;

			if (e.PropertyName is not string @string) return;

			// Only a change to MacroData rebuilds the list; other cache properties are ignored.
			if (!@string.Equals(nameof(EditorItemCache.MacroData))) return;

			FillOrderElementCollection(cache);
		}
	}
}
