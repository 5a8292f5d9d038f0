/*
 * Holds the workspace settings form: editor size, dimension and path modes, the tool-tip, snapping
 * and smart-line flags, and which settings page is shown. The two modes are chosen through helper
 * items, and selecting a helper runs a change hook that copies its mode into DimensionMode or
 * PathMode. SetInitSettings loads stored values into the form. The save and cache-analysis
 * commands only send messages through the messenger and store nothing here. The page can change
 * through a command or through a NavigateToSettingsPageMessage.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_CommonControls.WPF.Models;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Pathfinding;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace TorleLor.Editor.ViewModels
{
	public partial class WorkspaceSettingsViewModel : ObservableRecipient, IRecipient<NavigateToSettingsPageMessage>
    {
        /// <summary>
        /// These lists are built once and shared by every instance. Each instance copies them into
        /// its own observable collection, and Find searches these same lists, so selections refer
        /// to the same helper objects.
        /// </summary>
        private static readonly List<WorkspaceDimensionSelectorHelper> _AvailableDimensionModeItems = GetAvailableDimensionModes();
        private static readonly List<EnumDisplayHelper<PathMode>> _AvailablePathModeItems = GetAvailablePathModes();

        [ObservableProperty]
        private ObservableCollection<WorkspaceDimensionSelectorHelper> _AvailableDimensionModes;

        [ObservableProperty]
        private ObservableCollection<EnumDisplayHelper<PathMode>> _AvailablePathModes;

        [ObservableProperty]
        private WorkspaceDimensionSelectorHelper _SelectedDimensionModeHelper;

        [ObservableProperty]
        private WorkspaceDimensionMode _DimensionMode;

		[ObservableProperty]
		private EnumDisplayHelper<PathMode> _SelectedPathModeHelper;

        [ObservableProperty]
        private PathMode _PathMode;

		[ObservableProperty]
        private double _EditorWidth;

        [ObservableProperty]
        private double _EditorHeight;

        [ObservableProperty]
        private bool _AlwaysDisplayToolTipForLongDataKonfigSNames;

        [ObservableProperty]
        private bool _EnableSnapping;

        [ObservableProperty]
        private bool _UseSmartLines;

        [ObservableProperty]
        private WorkspaceSetting _CurrentSetting = WorkspaceSetting.Overview;

        public WorkspaceSettingsViewModel(IMessenger messenger) : base(messenger)
        {
            AvailableDimensionModes = new ObservableCollection<WorkspaceDimensionSelectorHelper>(_AvailableDimensionModeItems);
            // Selecting the first entries runs the change hooks, so a new instance starts with
            // DimensionMode DynamicDinA4 and PathMode StraightLines.
            SelectedDimensionModeHelper = _AvailableDimensionModeItems.FirstOrDefault();

			AvailablePathModes = new ObservableCollection<EnumDisplayHelper<PathMode>>(_AvailablePathModeItems);
			SelectedPathModeHelper = _AvailablePathModeItems.FirstOrDefault();
        }

        /// <summary>
        /// Takes the same path as the page command. The message only arrives once the recipient is
        /// registered, which ObservableRecipient does on activation.
        /// </summary>
        public void Receive(NavigateToSettingsPageMessage message)
        {
            NavigateToSettingPage(message.Setting);
		}

        /// <summary>
        /// Each read of these properties builds a new RelayCommand, and every can-execute check
        /// returns true, so the commands are never disabled.
        /// </summary>
        public ICommand NavigateToSettingPageCommand => new RelayCommand<WorkspaceSetting>(NavigateToSettingPage, (WorkspaceSetting _) => true);
        public ICommand SetDimensionModeCommand => new RelayCommand<WorkspaceDimensionMode>(SetDimensionMode, (WorkspaceDimensionMode _) => true);
		public ICommand SaveCurrentSettingsCommand => new RelayCommand(SaveCurrentSettings, () => true);
		public ICommand OpenCacheAnalysisWindowCommand => new RelayCommand(OpenCacheAnalysisWindow, () => true);
		public ICommand SetInitSettingsCommand => new RelayCommand<WorkspaceSettings>(SetInitSettings, (WorkspaceSettings _) => true);
        public ICommand SaveCurrentConfigurationCommand => new RelayCommand(SaveCurrentConfiguration, () => true);

        private void SetDimensionMode(WorkspaceDimensionMode mode)
        {
			// Find returns null for a mode that is not in the list, and the change hook then falls
			// back to DynamicDinA4.
			SelectedDimensionModeHelper = _AvailableDimensionModeItems.Find(x => x.Mode == mode);
        }

        private void NavigateToSettingPage(WorkspaceSetting item)
        {
            CurrentSetting = item;
		}

        /// <summary>
        /// Sends a snapshot of the current values. CurrentSetting and the helper objects are not
        /// part of it; the modes come from DimensionMode and PathMode, which the change hooks set
        /// from the selectors.
        /// </summary>
        private void SaveCurrentSettings()
        {
            var payload = new WorkspaceSettings
            {
                DimensionWidth = EditorWidth,
                DimensionHeight = EditorHeight,
                DimensionMode = DimensionMode,
                AlwaysDisplayToolTipForLongDataKonfigSNames = AlwaysDisplayToolTipForLongDataKonfigSNames,
                EnableSnapping = EnableSnapping,
                UseSmartLines = UseSmartLines,
                PathMode = PathMode
			};

            var saveCurrentSettingsMessage = new SaveCurrentSettingsMessage(payload);
            Messenger.Send(saveCurrentSettingsMessage);
        }

        private void SaveCurrentConfiguration()
        {
            // The message carries no data; its type alone signals the request.
            var saveCurrentConfigurationMessage = new SaveCurrentConfigurationMessage();
            Messenger.Send(saveCurrentConfigurationMessage);
        }

		private void OpenCacheAnalysisWindow()
        {
			var requestOpenCacheAnalysisWindowMessage = new RequestToOpenCacheAnalysisWindowMessage();
			Messenger.Send(requestOpenCacheAnalysisWindowMessage);
		}

        private void SetInitSettings(WorkspaceSettings settings)
        {
            // A null argument leaves every field as it was.
            if (settings is null)
                return;

            EditorWidth = settings.DimensionWidth;
            EditorHeight = settings.DimensionHeight;
            // The selector is moved to the stored mode, then DimensionMode is set directly so the
            // stored value is kept even when no entry matches.
            SelectedDimensionModeHelper = _AvailableDimensionModeItems.Find(x => x.Mode == settings.DimensionMode);
            DimensionMode = settings.DimensionMode;
            AlwaysDisplayToolTipForLongDataKonfigSNames = settings.AlwaysDisplayToolTipForLongDataKonfigSNames;
            EnableSnapping = settings.EnableSnapping;
            UseSmartLines = settings.UseSmartLines;
			// PathMode is not also set directly. A stored mode with no matching entry gives a null
			// selection, and the hook turns that into StraightLines.
			SelectedPathModeHelper = _AvailablePathModeItems.Find(x => x.Value == settings.PathMode);
		}

		private static List<WorkspaceDimensionSelectorHelper> GetAvailableDimensionModes()
        {
            // The capacity of three matches the entries. The first entry, DynamicDinA4, becomes
            // the constructor's default selection.
            return new List<WorkspaceDimensionSelectorHelper>(3)
            {
                new WorkspaceDimensionSelectorHelper(WorkspaceDimensionMode.DynamicDinA4, "Dynamic resizing based on DinA4 format", "Tries to resize to workspace dynamically to use whole DinA4 pages"),
                new WorkspaceDimensionSelectorHelper(WorkspaceDimensionMode.Dynamic, "Dynamic resizing", "Tries to resize to workspace dynamically"),
                new WorkspaceDimensionSelectorHelper(WorkspaceDimensionMode.Fixed, "Fixed values", "Uses fixed size for workspace")
            };
        }

		private static List<EnumDisplayHelper<PathMode>> GetAvailablePathModes()
		{
            var items = new List<EnumDisplayHelper<PathMode>>();

			// The first entry added, StraightLines, becomes the constructor's default selection.
			items.Add(PathMode.StraightLines, "Straight lines");
            items.Add(PathMode.PathFinding_AStar8D, "Path finding (A*, 8 dimensions)");
            items.Add(PathMode.PathFinding_AStar4D, "Path finding (A*, 4 dimensions)");

            return items;
		}

        partial void OnSelectedDimensionModeHelperChanged(WorkspaceDimensionSelectorHelper value)
        {
            // Runs only when the selection actually changes. A null selection, such as one from a
            // failed Find, maps to DynamicDinA4.
            DimensionMode = value?.Mode ?? WorkspaceDimensionMode.DynamicDinA4;
        }

        partial void OnSelectedPathModeHelperChanged(EnumDisplayHelper<PathMode> value)
        {
            // Same pattern for the path selector, with StraightLines as the fallback for null.
            PathMode = value?.Value ?? PathMode.StraightLines;
        }
	}
}
