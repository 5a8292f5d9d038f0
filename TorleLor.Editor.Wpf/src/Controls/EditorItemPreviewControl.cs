/*
 * Shows a preview of one macro template inside a grid taken from the control template.
 * OnApplyTemplate finds the grid and loads the current MacroTemplate. Later MacroTemplate changes
 * reload it through the property-changed callback. Each load asks CreateMacroItem for an image
 * item or a plain item and swaps it into the grid in place of the one added before. Nothing is
 * added while the grid part or EditorItemPreviewManager is missing.
 */
using SiMon_Classes;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Services;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.Controls
{
    /// <summary>
    /// The control template must supply a Grid named PART_ContentGrid; without it _ContentGrid
    /// stays null and every load returns before adding anything.
    /// </summary>
    [TemplatePart(Name = "PART_ContentGrid", Type = typeof(Grid))]
    public class EditorItemPreviewControl : UserControl
    {
        public static readonly DependencyProperty MacroTemplateProperty = DependencyProperty.Register(nameof(MacroTemplate), typeof(clsMacroVorlage), typeof(EditorItemPreviewControl), new PropertyMetadata(new clsMacroVorlage(), MacroTemplatePropertyChanged));
        public static readonly DependencyProperty EditorItemPreviewManagerProperty = DependencyProperty.Register(nameof(EditorItemPreviewManager), typeof(EditorItemPreviewManager), typeof(EditorItemPreviewControl), new PropertyMetadata(null, EditorItemPreviewManagerPropertyChanged));

        private Grid _ContentGrid;
        /// <summary>
        /// Holds the child this control added last, so a reload removes only that child and leaves
        /// any other grid children in place.
        /// </summary>
        private UserControl _CurrentMacroItem;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Template.FindName("PART_ContentGrid", this) is Grid contentGrid) _ContentGrid = contentGrid;

            // Loads the value that is already set, because a change made before the template was
            // applied found no grid and added nothing. Unlike the change callback, this path does
            // not check MetaData.
            LoadMacroTemplate(MacroTemplate);
        }

        private void LoadMacroTemplate(clsMacroVorlage macroTemplate)
        {
            var macroItemControl = CreateMacroItem(macroTemplate);
            // CreateMacroItem returns null when no preview manager is set, so both missing
            // dependencies end the load here.
            if (macroItemControl == null || _ContentGrid == null) return;

            // The item added by the previous load is removed before the new one is added.
            if (_CurrentMacroItem != null) _ContentGrid.Children.Remove(_CurrentMacroItem);
            _CurrentMacroItem = macroItemControl;
            _ContentGrid.Children.Add(macroItemControl);
        }

        public UserControl CreateMacroItem(clsMacroVorlage macroTemplate)
        {
            if (EditorItemPreviewManager == null) return null;

            var metaData = new clsMacroTemplateMetaDataParser(macroTemplate, true);
            // The properties service decides the item type: image data gives an ImageMacroItem,
            // otherwise a MacroItem. Both receive the same parser, services and trailing
            // arguments.
            if (EditorItemPreviewManager.EditorItemPropertiesService.HasImageData(macroTemplate))
            {
                return new ImageMacroItem(macroTemplate, metaData, EditorItemPreviewManager.ServiceManager, EditorItemPreviewManager.SNameGenerator, null, null, null, false);
            }

            return new MacroItem(macroTemplate, metaData, EditorItemPreviewManager.ServiceManager, EditorItemPreviewManager.SNameGenerator, null, null, null, false);
        }

        public clsMacroVorlage MacroTemplate
        {
            get => (clsMacroVorlage)GetValue(MacroTemplateProperty);
            set => SetValue(MacroTemplateProperty, value);
        }

        public EditorItemPreviewManager EditorItemPreviewManager
        {
            get => (EditorItemPreviewManager)GetValue(EditorItemPreviewManagerProperty);
            set => SetValue(EditorItemPreviewManagerProperty, value);
        }

        private static void MacroTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Null values, other types and templates whose MetaData is null are ignored, so the
            // last loaded item stays visible.
            if (e.NewValue is not clsMacroVorlage macroVorlage) return;
            if (d is not EditorItemPreviewControl editorItemPreviewControl) return;
            if (macroVorlage.MetaData == null) return;

            editorItemPreviewControl.LoadMacroTemplate(macroVorlage);
        }

        private static void EditorItemPreviewManagerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not EditorItemPreviewManager editorItemPreviewManager) return;
            if (d is not EditorItemPreviewControl editorItemPreviewControl) return;
        }
    }
}
