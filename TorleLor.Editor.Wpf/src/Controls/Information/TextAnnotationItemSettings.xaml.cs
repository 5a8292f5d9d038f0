/*
 * Edits a copy of a workspace text note's style and writes changed values back through the item
 * cache manager. The constructor copies the note's font size, weight and brush colours into
 * observable properties, then subscribes to PropertyChanged so that later edits are passed to
 * SetUnsaved by name. The colour commands open the dialog service's picker and store the chosen
 * colour. The style buttons assign fixed values and save at once. SaveChanges checks the list of
 * unsaved names, makes one cache-manager update call per flagged property and reports the note's
 * matching property names to OnItemSaved.
 */
using CommunityToolkit.Mvvm.Input;
using SiMon_CommonControls.WPF.Color;
using SiMon_CommonControls.WPF.Models;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Services;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using SiMon_Common.Models;
using System.Threading.Tasks;
using SiMon_Common.ReturnValues;
using SiMon_Common.Interfaces.Services;
using System.Windows;
using System.Collections.Generic;

namespace TorleLor.Editor.Controls.Information
{
    /// <summary>
    /// Interaction logic for TextAnnotationItemSettings.xaml
    /// </summary>
    public partial class TextAnnotationItemSettings : EditorItemSettingsBase
    {
        /// <summary>
        /// The note is only read here. Every saved value reaches it through this cache manager.
        /// </summary>
        private readonly EditorItemCacheManagerWpf _ItemCacheManager;
        private readonly TextAnnotationItem _AnnotationItem;
        private readonly IBasicDialogService _DialogService;


        public TextAnnotationItemSettings(EditorItemCacheManagerWpf itemCacheManager, IBasicDialogService dialogService, TextAnnotationItem item)
        {
            InitializeComponent();

            _ItemCacheManager = itemCacheManager;
            _DialogService = dialogService;
            _AnnotationItem = item;
            AnnotationFontSize = item.AnnotationFontSize;
            BackgroundColor = item.IdleTextBackgroundBrush.Color;
            ForegroundColor = item.IdleTextForegroundBrush.Color;
            // Only an exact Bold weight counts as bold, so SemiBold or Black load as not bold and
            // are saved as Normal once IsTextBold is flagged.
            IsTextBold = item.AnnotationFontWeight == System.Windows.FontWeights.Bold ? true : false;
            // Subscribed after the initial assignments, so copying the note's current values is
            // not passed to SetUnsaved.
            PropertyChanged += TextAnnotationItemSettings_PropertyChanged;
        }

        /// <summary>
        /// A new command is built each time this property is read, and it can always execute.
        /// </summary>
        public IAsyncRelayCommand ChangeForegroundColorCommand => new AsyncRelayCommand(ChangeForegroundColor, () => true);

        public IAsyncRelayCommand ChangeBackgroundColorCommand => new AsyncRelayCommand(ChangeBackgroundColor, () => true);

        private async Task ChangeForegroundColor()
        {
            // A null colour falls back to black, which is also the field's default.
            Color currentColor = ForegroundColor ?? Colors.Black;
            Color? resultColor = await OpenColorPickerDialog(currentColor);

            // A null result means cancelled or invalid, so the current colour is kept.
            if (resultColor != null)
                ForegroundColor = resultColor;
        }

        private async Task ChangeBackgroundColor()
        {
            // A null background falls back to the same light grey the field and SetDefaultValues
            // use.
            Color currentColor = BackgroundColor ?? TextAnnotationItem._LightGreyColor;
            Color? resultColor = await OpenColorPickerDialog(currentColor);

            if (resultColor != null)
                BackgroundColor = resultColor;
        }

        /// <summary>
        /// Maps the three-way dialog result to a colour or null and shows a toast for each failure
        /// path.
        /// </summary>
        private async Task<Color?> OpenColorPickerDialog(Color color)
        {
            var preselectedColor = new WindowsDialogColor(color);
            var dialogResult = await _DialogService.SendColorSelectionRequest(preselectedColor, "Please select color", "Select color");
            // Case T1 is treated as a user cancel.
            if (dialogResult.IsT1)
            {
                SendDialogCancelledToast();
                return null;
            }
            // A colour is returned only for case T0 holding a WindowsDialogColor. Case T2 and any
            // other selection type end in the invalid-colour toast.
            if (!dialogResult.IsT2 && dialogResult.TryPickT0(out var selectedColorResult, out var error))
            {
                if (selectedColorResult is not WindowsDialogColor windowsDialogColor)
                {
                    RaiseToastMessage("Selected color was invalid");
                    return null;
                }
                else
                    return windowsDialogColor.GetColor();
            }

            RaiseToastMessage("Selected color was invalid");
            return null;
        }

        private void TextAnnotationItemSettings_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Assumes every raised change names its property. The name must match the strings
            // SaveChanges looks for.
            SetUnsaved(e.PropertyName!);
        }

        public double AnnotationFontSize
        {
            get => _AnnotationFontSize;
            set => SetProperty(ref _AnnotationFontSize, value);
        }
        /// <summary>
        /// Replaced by the note's own size in the constructor. 12 is also the reset and preset
        /// size.
        /// </summary>
        private double _AnnotationFontSize = 12;

        public bool IsTextBold
        {
            get => _IsTextBold;
            set => SetProperty(ref _IsTextBold, value);
        }
        private bool _IsTextBold;

        public Color? BackgroundColor
        {
            get => _BackgroundColor;
            set => SetProperty(ref _BackgroundColor, value);
        }
        private Color? _BackgroundColor = TextAnnotationItem._LightGreyColor;

        public Color? ForegroundColor
        {
            get => _ForegroundColor;
            set => SetProperty(ref _ForegroundColor, value);
        }
        private Color? _ForegroundColor = Colors.Black;

        private void Reset_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reset saves at once, with no separate Save click. Only the values that SetUnsaved
            // flagged are written.
            SetDefaultValues();
            SaveChanges();
        }

        private void SaveChanges_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SaveChanges();
        }

        private void SaveChanges()
        {
            TextAnnotationItem? item = _AnnotationItem;

            if (item != null)
            {
                // HasUnsavedChanges gates the whole save. When it is false, nothing is written and
                // only a toast is shown.
                if (!HasUnsavedChanges)
                    RaiseToastMessage("No changes to save");
                else
                {
                    // Collects the note's property names, not this panel's. For example,
                    // IsTextBold is reported as "AnnotationFontWeight".
                    List<string> updatedProperties = new List<string>();

                    if (_UnsavedProperties.Contains("AnnotationFontSize"))
                    {
                        _ItemCacheManager.UpdateAnnotationFontSize(item, AnnotationFontSize);
                        updatedProperties.Add("AnnotationFontSize");
                    }
                    if (_UnsavedProperties.Contains("IsTextBold"))
                    {
                        // The bool becomes a weight: true gives Bold and false gives Normal.
                        var weight = IsTextBold ? FontWeights.Bold : FontWeights.Normal;
                        _ItemCacheManager.UpdateAnnotationFontWeight(item, weight);
                        updatedProperties.Add("AnnotationFontWeight");
                    }

                    Color selectedColor;

                    if (_UnsavedProperties.Contains("BackgroundColor"))
                    {
                        // A null background is saved as light grey rather than skipped.
                        selectedColor = BackgroundColor ?? TextAnnotationItem._LightGreyColor;

                        _ItemCacheManager.UpdateAnnotationBackgroundColor(item, selectedColor);
                        updatedProperties.Add("IdleTextBackgroundBrush");
                    }
                    if (_UnsavedProperties.Contains("ForegroundColor"))
                    {
                        // A null foreground is saved as black.
                        selectedColor = ForegroundColor ?? Colors.Black;
                        _ItemCacheManager.UpdateAnnotationForegroundColor(item, selectedColor);
                        updatedProperties.Add("IdleTextForegroundBrush");
                    }

                    // This clears only the flag; the unsaved-name list is not touched here.
                    HasUnsavedChanges = false;
                    OnItemSaved(item, updatedProperties);
                }
            }
        }

        private void SetDefaultValues()
        {
            // Same values as the Regular style: light grey background, black text, size 12 and not
            // bold.
            BackgroundColor = TextAnnotationItem._LightGreyColor;
            ForegroundColor = Colors.Black;
            AnnotationFontSize = 12;
            IsTextBold = false;
        }

        private void CloseFlyout_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseCloseRequest();
        }


        private void SendDialogCancelledToast()
        {
            RaiseToastMessage("Dialog cancelled");
        }

        private void SetHeaderProperties_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Header style: size 20 and bold on the default colours. For example, a 12-point
            // normal note flags both AnnotationFontSize and IsTextBold, and the save sends two
            // updates.
            BackgroundColor = TextAnnotationItem._LightGreyColor;
            ForegroundColor = Colors.Black;
            AnnotationFontSize = 20;
            IsTextBold = true;
            SaveChanges();
        }

        private void SetImportantProperties_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Important style: bold black text on indian red at size 12.
            BackgroundColor = Colors.IndianRed;
            ForegroundColor = Colors.Black;
            AnnotationFontSize = 12;
            IsTextBold = true;
            SaveChanges();
        }

        private void SetRegularProperties_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BackgroundColor = TextAnnotationItem._LightGreyColor;
            ForegroundColor = Colors.Black;
            AnnotationFontSize = 12;
            IsTextBold = false;
            SaveChanges();
        }

        private void SetTodoProperties_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // To-do style: normal black text on cadet blue at size 12.
            BackgroundColor = Colors.CadetBlue;
            ForegroundColor = Colors.Black;
            AnnotationFontSize = 12;
            IsTextBold = false;
            SaveChanges();
        }

        private void SetProgrammerAdviceProperties_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Advice style: normal black text on orange at size 12.
            BackgroundColor = Colors.Orange;
            ForegroundColor = Colors.Black;
            AnnotationFontSize = 12;
            IsTextBold = false;
            SaveChanges();
        }
    }
}
