/*
 * Part of the common WPF control library, written from what its callers use. The dialog service of
 * the WPF client. Dialogs are shown over the window given to InitNoStorage: messages, text input
 * and login through the Metro dialogs of that window, the other requests (selections, colours,
 * passwords, yes/no/cancel questions) in modal dialog windows, file and folder paths through the
 * Windows file dialogs. Every request is shown on the window's UI thread, whichever thread asks.
 * Toasts are handed to the messenger. A yes/no/cancel question whose "don't ask me again" box was
 * ticked with Yes is remembered in the local storage under its identifier and answered Yes from
 * then on without asking. Until a window is given, dialog requests are answered as cancelled.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using SiMon_Common.Enums;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;
using SiMon_Common.ReturnValues;
using SiMon_CommonControls.WPF.Color;

namespace SiMon_CommonControls.WPF.Services;

public class MetroDialogService : IBasicDialogService
{
	private readonly ILocalStorageService _LocalStorageService;
	private readonly IMessenger _Messenger;
	private MetroWindow? _DialogOwner;

	public MetroDialogService(ILocalStorageService localStorageService, IMessenger messenger)
	{
		_LocalStorageService = localStorageService;
		_Messenger = messenger;
	}

	public bool ShowAnimations { get; set; } = CommonDefaults.ShowDialogAnimations;

	/// <summary>
	/// Sets the window the dialogs are shown over. The animation setting is taken as given rather
	/// than read from the local storage.
	/// </summary>
	public void InitNoStorage(MetroWindow dialogOwner, bool showAnimations)
	{
		_DialogOwner = dialogOwner;
		ShowAnimations = showAnimations;
	}

	public IMessenger GetMessenger() => _Messenger;

	public object GetDialogOwner() => _DialogOwner;

	#region Text Input, Messages, Login

	public async Task<InputDialogResult> SendUserInputRequest(string message = "", string title = "", string suggestion = "")
	{
		var settings = new MetroDialogSettings { DefaultText = suggestion ?? string.Empty };
		string? input = await ShowOnOwner(owner => owner.ShowInputAsync(title, message, settings), null);

		if (input is null) return Cancelled.Default;
		return input;
	}

	/// <summary>
	/// True once the user has confirmed the message.
	/// </summary>
	public async Task<bool> SendNotification(string title, string message)
	{
		var result = await ShowOnOwner(owner => owner.ShowMessageAsync(title, message), MessageDialogResult.Canceled);
		return result == MessageDialogResult.Affirmative;
	}

	public async Task SendToast(string message)
	{
		_Messenger.Send(new ToastMessage(true, message));
		await Task.CompletedTask;
	}

	/// <summary>
	/// Empty user name and password when the login is cancelled.
	/// </summary>
	public async Task<(string username, string password)> SendLoginRequest(string title, string message)
	{
		var login = await ShowOnOwner(owner => owner.ShowLoginAsync(title, message), null);
		if (login is null) return (string.Empty, string.Empty);
		return (login.Username, login.Password);
	}

	#endregion

	#region File System

	/// <summary>
	/// fileFilter is a Windows file dialog filter, e.g. "CSV files (*.csv)|*.csv". A filter the
	/// dialog does not accept gives Invalid.
	/// </summary>
	public MultipleInputDialogResult SendFilePathRequest(string fileFilter = "", bool allowMultiSelect = false, string startupLocation = null)
	{
		return ShowOnOwnerThread<MultipleInputDialogResult>(owner =>
		{
			var dialog = new Microsoft.Win32.OpenFileDialog { Multiselect = allowMultiSelect };
			try
			{
				if (!string.IsNullOrEmpty(fileFilter))
					dialog.Filter = fileFilter;
			}
			catch (ArgumentException ex)
			{
				return new Invalid(ex.Message);
			}

			if (!string.IsNullOrWhiteSpace(startupLocation) && Directory.Exists(startupLocation))
				dialog.InitialDirectory = startupLocation;

			bool? accepted = owner is null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
			if (accepted != true) return Cancelled.Default;
			return dialog.FileNames.ToList();
		});
	}

	public MultipleInputDialogResult SendDirectoryPathRequest(bool allowMultiSelect = false, string startupLocation = null)
	{
		return ShowOnOwnerThread<MultipleInputDialogResult>(owner =>
		{
			var dialog = new Microsoft.Win32.OpenFolderDialog { Multiselect = allowMultiSelect };
			if (!string.IsNullOrWhiteSpace(startupLocation) && Directory.Exists(startupLocation))
				dialog.InitialDirectory = startupLocation;

			bool? accepted = owner is null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
			if (accepted != true) return Cancelled.Default;
			return dialog.FolderNames.ToList();
		});
	}

	#endregion

	#region Selections

	public async Task<InputDialogResult> SendSimpleSelectionRequest(List<string> possibleChoices, string message = "", string title = "")
	{
		var selection = await ShowOnOwner(owner => Task.FromResult(ShowListSelection(owner, title, message, possibleChoices, [], false)), null);
		if (selection is not [var index]) return Cancelled.Default;
		return possibleChoices[index];
	}

	public async Task<MultipleInputDialogResult> SendValueSelectionRequest(List<string> possibleChoices, List<string> preselectedChoices = null, bool multipleChoicesAllowed = false, string message = "", string title = "")
	{
		var preselected = preselectedChoices ?? [];
		var preselectedIndices = possibleChoices.Select((choice, i) => (choice, i)).Where(x => preselected.Contains(x.choice)).Select(x => x.i);

		var selection = await ShowOnOwner(owner => Task.FromResult(ShowListSelection(owner, title, message, possibleChoices, preselectedIndices, multipleChoicesAllowed)), null);
		if (selection is null) return Cancelled.Default;
		return selection.Select(i => possibleChoices[i]).ToList();
	}

	/// <summary>
	/// Items are shown by name and description. A cancelled selection gives an empty collection.
	/// </summary>
	public async Task<ObservableCollection<GenericDialogSelectable>> SendGenericSelectionRequest(ObservableCollection<GenericDialogSelectable> possibleChoices, ObservableCollection<GenericDialogSelectable> preselectedChoices = null, bool multipleChoicesAllowed = false, string message = "", string title = "")
	{
		var choices = possibleChoices.ToList();
		var displayTexts = choices.Select(x => string.IsNullOrEmpty(x.Description) ? x.Name ?? string.Empty : $"{x.Name} – {x.Description}").ToList();
		var preselected = preselectedChoices ?? [];
		var preselectedIndices = choices.Select((choice, i) => (choice, i)).Where(x => preselected.Contains(x.choice)).Select(x => x.i);

		var selection = await ShowOnOwner(owner => Task.FromResult(ShowListSelection(owner, title, message, displayTexts, preselectedIndices, multipleChoicesAllowed)), null);
		if (selection is null) return [];
		return new ObservableCollection<GenericDialogSelectable>(selection.Select(i => choices[i]));
	}

	public async Task<MultipleInputTupleDialogResult> SendValueDescriptionTupleSelectionRequest(List<(string Value, string Description)> possibleChoices, bool multipleChoicesAllowed = false, string message = "", string title = "")
	{
		var displayTexts = possibleChoices.Select(x => string.IsNullOrEmpty(x.Description) ? x.Value : $"{x.Value} – {x.Description}").ToList();

		var selection = await ShowOnOwner(owner => Task.FromResult(ShowListSelection(owner, title, message, displayTexts, [], multipleChoicesAllowed)), null);
		if (selection is null) return Cancelled.Default;
		return selection.Select(i => (possibleChoices[i].Value, possibleChoices[i].Description)).ToList();
	}

	/// <summary>
	/// The indices of the chosen entries in list order, or null when cancelled. OK needs at least
	/// one chosen entry.
	/// </summary>
	private static List<int>? ShowListSelection(Window owner, string title, string message, IReadOnlyList<string> displayTexts, IEnumerable<int> preselectedIndices, bool multipleChoicesAllowed)
	{
		var listBox = new ListBox
		{
			SelectionMode = multipleChoicesAllowed ? SelectionMode.Extended : SelectionMode.Single,
			MaxHeight = 400,
			MinHeight = 80,
			Margin = new Thickness(0, 8, 0, 0),
		};
		foreach (var text in displayTexts)
			listBox.Items.Add(new ListBoxItem { Content = text });

		foreach (var index in preselectedIndices)
		{
			if (index < 0 || index >= listBox.Items.Count) continue;
			((ListBoxItem)listBox.Items[index]).IsSelected = true;
			if (!multipleChoicesAllowed) break;
		}

		bool accepted = DialogWindow.ShowOkCancel(owner, title, message, [listBox], () => listBox.SelectedItems.Count > 0);
		if (!accepted) return null;

		return listBox.Items.Cast<ListBoxItem>().Select((item, i) => (item, i)).Where(x => x.item.IsSelected).Select(x => x.i).ToList();
	}

	#endregion

	#region Colour

	/// <summary>
	/// Starts with the preselected colour when it is a WindowsDialogColor, else with white; the
	/// chosen colour keeps the preselected colour's alpha.
	/// </summary>
	public async Task<ColorDialogResult> SendColorSelectionRequest(DialogColor preselectedColor, string message = "", string title = "")
	{
		var startColor = preselectedColor is WindowsDialogColor windowsColor ? windowsColor.GetColor() : Colors.White;

		var chosenColor = await ShowOnOwner(owner => Task.FromResult(ShowColorSelection(owner, title, message, startColor)), null);
		if (chosenColor is null) return Cancelled.Default;
		return new WindowsDialogColor(chosenColor.Value);
	}

	private static System.Windows.Media.Color? ShowColorSelection(Window owner, string title, string message, System.Windows.Media.Color startColor)
	{
		var preview = new Border { Height = 40, Margin = new Thickness(0, 8, 0, 8), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
		var red = CreateColorSlider(startColor.R);
		var green = CreateColorSlider(startColor.G);
		var blue = CreateColorSlider(startColor.B);

		System.Windows.Media.Color CurrentColor() => System.Windows.Media.Color.FromArgb(startColor.A, (byte)red.Value, (byte)green.Value, (byte)blue.Value);
		void UpdatePreview() => preview.Background = new SolidColorBrush(CurrentColor());
		red.ValueChanged += (_, _) => UpdatePreview();
		green.ValueChanged += (_, _) => UpdatePreview();
		blue.ValueChanged += (_, _) => UpdatePreview();
		UpdatePreview();

		UIElement[] inputs = [preview, LabeledElement("Red", red), LabeledElement("Green", green), LabeledElement("Blue", blue)];
		if (!DialogWindow.ShowOkCancel(owner, title, message, inputs)) return null;
		return CurrentColor();
	}

	private static Slider CreateColorSlider(byte value)
	{
		return new Slider { Minimum = 0, Maximum = 255, Value = value, IsSnapToTickEnabled = true, TickFrequency = 1, Width = 255, Focusable = false };
	}

	private static UIElement LabeledElement(string label, UIElement element)
	{
		var row = new DockPanel { Margin = new Thickness(0, 4, 0, 0) };
		var text = new TextBlock { Text = label, Width = 60, VerticalAlignment = VerticalAlignment.Center };
		DockPanel.SetDock(text, Dock.Left);
		row.Children.Add(text);
		row.Children.Add(element);
		return row;
	}

	#endregion

	#region Questions

	public async Task<YesNoCancelMessageResults> SendYesNoCancelRequest(string title, string message, string messageIdentifier, YesNoCancelDialogButtonFocus buttonFocus = YesNoCancelDialogButtonFocus.Negative, bool dontAskMeAgain = false, YesNoCancelDialogResult defaultAnswer = YesNoCancelDialogResult.Cancel, DialogIconKind iconKind = DialogIconKind.QuestionMark)
	{
		bool canRemember = dontAskMeAgain && !string.IsNullOrEmpty(messageIdentifier);
		if (canRemember && await _LocalStorageService.GetStoredDialogConfirmationSetting(messageIdentifier, false))
			return new YesNoCancelMessageResults(YesNoCancelDialogResult.Yes, true);

		var answer = await ShowOnOwner(owner =>
		{
			var dontAskAgainBox = new CheckBox { Content = "Don't ask me again", Margin = new Thickness(0, 12, 0, 0), Focusable = false };
			UIElement[] inputs = canRemember ? [dontAskAgainBox] : [];
			DialogButton<YesNoCancelDialogResult>[] buttons =
			[
				new("Yes", YesNoCancelDialogResult.Yes, IsDefault: buttonFocus == YesNoCancelDialogButtonFocus.Positive),
				new("No", YesNoCancelDialogResult.No, IsDefault: buttonFocus == YesNoCancelDialogButtonFocus.Negative),
				new("Cancel", YesNoCancelDialogResult.Cancel, IsDefault: buttonFocus == YesNoCancelDialogButtonFocus.Cancel),
			];

			var result = DialogWindow.Show(owner, title, message, inputs, buttons, defaultAnswer, GetSymbol(iconKind));
			return Task.FromResult<(YesNoCancelDialogResult, bool)?>((result, dontAskAgainBox.IsChecked == true));
		}, null);

		if (answer is null)
			return new YesNoCancelMessageResults(defaultAnswer, false);

		var (answerResult, dontAskAgainChecked) = answer.Value;

		if (dontAskAgainChecked && answerResult == YesNoCancelDialogResult.Yes)
			await _LocalStorageService.StoreDialogConfirmationSetting(messageIdentifier, true);

		return new YesNoCancelMessageResults(answerResult, dontAskAgainChecked);
	}

	private static string GetSymbol(DialogIconKind iconKind) => iconKind switch
	{
		DialogIconKind.Information => "ℹ",
		DialogIconKind.Exclamation => "❗",
		DialogIconKind.QuestionMark => "❓",
		DialogIconKind.Warning => "⚠",
		DialogIconKind.Error => "⛔",
		_ => string.Empty,
	};

	#endregion

	#region Passwords

	public async Task<PasswordDialogResult> SendPasswordRequest(string title, string message)
	{
		var input = await ShowOnOwner(owner =>
		{
			var passwordBox = new PasswordBox { Margin = new Thickness(0, 8, 0, 0) };
			var rememberBox = new CheckBox { Content = "Remember password", IsChecked = true, Margin = new Thickness(0, 8, 0, 0) };

			bool accepted = DialogWindow.ShowOkCancel(owner, title, message, [passwordBox, rememberBox]);
			return Task.FromResult(accepted ? new PasswordInput(passwordBox.Password, rememberBox.IsChecked == true) : null);
		}, null);

		if (input is null) return Cancelled.Default;
		return input;
	}

	/// <summary>
	/// A password typed on a number pad (or the keyboard). With showInput the digits are visible.
	/// A verification function that refuses the input keeps the dialog open with the
	/// passwordIncorrectMessage. Cancelling gives an empty string.
	/// </summary>
	public async Task<string> SendNumpadPasswordRequest(bool showInput, Func<string, bool> verificationFunction = null, string passwordIncorrectMessage = "Password incorrect")
	{
		return await ShowOnOwner(owner =>
		{
			var textInput = new TextBox { Margin = new Thickness(0, 8, 0, 0), FontSize = 18 };
			var passwordInput = new PasswordBox { Margin = new Thickness(0, 8, 0, 0), FontSize = 18 };
			Control inputElement = showInput ? textInput : passwordInput;
			string GetInput() => showInput ? textInput.Text : passwordInput.Password;
			void SetInput(string value)
			{
				if (showInput) textInput.Text = value;
				else passwordInput.Password = value;
			}

			var errorText = new TextBlock { Foreground = Brushes.Firebrick, Margin = new Thickness(0, 4, 0, 0), Visibility = Visibility.Collapsed, Text = passwordIncorrectMessage };

			var numpad = new UniformGrid { Columns = 3, Margin = new Thickness(0, 8, 0, 0) };
			foreach (var key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "C", "0", "⌫" })
			{
				var button = new Button { Content = key, Height = 40, Margin = new Thickness(2), Focusable = false };
				button.Click += (_, _) =>
				{
					var current = GetInput();
					SetInput(key switch
					{
						"C" => string.Empty,
						"⌫" => current.Length > 0 ? current[..^1] : current,
						_ => current + key,
					});
				};
				numpad.Children.Add(button);
			}

			bool Verify()
			{
				bool isValid = verificationFunction is null || verificationFunction(GetInput());
				errorText.Visibility = isValid ? Visibility.Collapsed : Visibility.Visible;
				return isValid;
			}

			bool accepted = DialogWindow.ShowOkCancel(owner, "Password", string.Empty, [inputElement, errorText, numpad], Verify);
			return Task.FromResult<string?>(accepted ? GetInput() : string.Empty);
		}, string.Empty) ?? string.Empty;
	}

	#endregion

	#region Owner

	/// <summary>
	/// Runs the dialog on the owner's UI thread and returns its answer; without an owner the
	/// fallback answer is returned.
	/// </summary>
	private async Task<T> ShowOnOwner<T>(Func<MetroWindow, Task<T>> showDialog, T fallback)
	{
		var owner = _DialogOwner;
		if (owner is null)
		{
			Trace.TraceWarning("A dialog was requested before the dialog service got its window; it is answered as cancelled.");
			return fallback;
		}

		if (owner.Dispatcher.CheckAccess())
			return await showDialog(owner);

		return await await owner.Dispatcher.InvokeAsync(() => showDialog(owner));
	}

	/// <summary>
	/// For the synchronous file dialogs, which need no owner window but the UI thread.
	/// </summary>
	private T ShowOnOwnerThread<T>(Func<Window?, T> showDialog)
	{
		var owner = _DialogOwner;
		var dispatcher = owner?.Dispatcher ?? Application.Current?.Dispatcher;
		if (dispatcher is null || dispatcher.CheckAccess())
			return showDialog(owner);

		return dispatcher.Invoke(() => showDialog(owner));
	}

	#endregion
}
