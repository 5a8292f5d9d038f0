/*
 * Chooses a settings page template from the CurrentSetting of a WorkspaceSettingsViewModel.
 */
using TorleLor.Editor.Enums;
using TorleLor.Editor.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.DataTemplateSelectors
{
    public class WorkspaceSettingSelector : DataTemplateSelector
    {
        /// <summary>
        /// A single shared empty template is returned wherever nothing fits, so the selector never
        /// returns null.
        /// </summary>
        private static readonly DataTemplate _EmptyTemplate = new DataTemplate();
        public DataTemplate OverviewTemplate { get; set; }
        public DataTemplate DimensionDataTemplate { get; set; }
        public DataTemplate BehaviourDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is not WorkspaceSettingsViewModel workspaceSettingsViewModel) return _EmptyTemplate;

            // Display uses DimensionDataTemplate. An unset template property or an unlisted
            // setting also falls back to the empty template.
            return workspaceSettingsViewModel.CurrentSetting switch
            {
                WorkspaceSetting.Overview => OverviewTemplate ?? _EmptyTemplate,
                WorkspaceSetting.Display => DimensionDataTemplate ?? _EmptyTemplate,
                WorkspaceSetting.Behaviour => BehaviourDataTemplate ?? _EmptyTemplate,
                _ => _EmptyTemplate
            };
        }
    }
}
