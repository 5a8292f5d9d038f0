/*
 * Shows the activity entries held by the log service and lets the user clear them or save them as
 * CSV. Saving asks first for a directory, then for a file name, and stops with a toast if either
 * dialog is cancelled or invalid. The file has a header row, then one line per entry with its
 * timestamp and quoted text.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OneOf;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.ReturnValues;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using System.Text;

namespace TorleLor.Editor.ViewModels
{
    public partial class EditorActivityLogViewModel : ObservableObject, IEditorActivityLogViewModel
    {
		public EditorActivityLogViewModel(IBasicDialogService dialogService,
			IEditorActivityLogService editorActivityLogService)
		{
			_DialogService = dialogService;
			_EditorActivityLogService = editorActivityLogService;
			// Stores the collection the service exposes at construction, so the view binds to the
			// service's entries rather than a copy.
			Activities = editorActivityLogService.Activities;
		}

		private readonly IBasicDialogService _DialogService;
		private readonly IEditorActivityLogService _EditorActivityLogService;


		public ObservableCollection<clsDateString> Activities { get; }

		[RelayCommand]
		private void ClearActivities()
		{
			_EditorActivityLogService.ClearActivities();
		}

		[RelayCommand]
		private async Task SaveActivitiesToFile()
		{
			MultipleInputDialogResult saveDirectoryResult = _DialogService.SendDirectoryPathRequest(false);
			// Both the Cancelled and Invalid outcomes fail TryPickT0 and show the same toast.
			if (saveDirectoryResult.TryPickT0(out List<string>? directories, out OneOf<Cancelled, Invalid> _)
				== false)
			{
				await _DialogService.SendToast("Cancelled");
				return;
			}
			// Only the first directory returned is used, and an empty list ends the save without
			// any message.
			if (directories!.Count == 0) { return; }

			string directoryPath = directories[0];
			string fullPath = string.Empty;

			string filenameSuggestion = $"{DateTime.Now: yyyyMMdd_HHmmss}_Activities.csv";
			InputDialogResult filenameDialogResult
				= await _DialogService.SendUserInputRequest("Please enter a name for the activity file",
				"Enter file name",
				filenameSuggestion);
			if (filenameDialogResult.TryPickT0(out string? filename, out OneOf<Cancelled, Invalid> _)
				== false)
			{
				await _DialogService.SendToast("Cancelled");
				return;
			}

			fullPath = Path.Combine(directoryPath, filename!);
			// Whatever extension the user typed is replaced, so "log.txt" becomes "log.csv" and
			// "log" becomes "log.csv".
			fullPath = Path.ChangeExtension(fullPath, ".csv");
			StringBuilder content = CreateActivityLogStringBuilder();
			await File.WriteAllTextAsync(fullPath, content.ToString());
		}
		protected StringBuilder CreateActivityLogStringBuilder()
		{
			StringBuilder builder = new();

			builder.AppendLine("Date,Text");

			foreach (clsDateString? activity in Activities)
			{
				if (activity is null) { continue; }

				// Text is always quoted with inner quotes doubled, so commas and line breaks stay
				// in one column.
				builder.AppendFormat("{0:yyyy-MM-dd HH:mm:ss},\"{1}\"", activity.Timestamp, activity.StringValue?.Replace("\"", "\"\""));
				builder.AppendLine();
			}

			return builder;
		}

    }
}
