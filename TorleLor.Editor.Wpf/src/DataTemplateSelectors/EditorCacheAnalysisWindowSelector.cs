/*
 * Picks the DataTemplate that shows one cache analysis view, choosing by the enum value bound as
 * the content.
 */
using System.Windows;
using System.Windows.Controls;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.DataTemplateSelectors
{
    public class EditorCacheAnalysisWindowSelector : DataTemplateSelector
    {
        public DataTemplate IssuesTemplate { get; set; }
        public DataTemplate DKsTemplate { get; set; }
        public DataTemplate MacrosTemplate { get; set; }
        public DataTemplate CacheContentTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not the enum get a new empty template. Enum values not listed fall
            // back to CacheContentTemplate. If the chosen template property was never set, the
            // trailing ?? returns an empty template, so the caller never receives null.
            return item is not EditorCacheAnalysisViews view
                ? (new DataTemplate())
                : (view switch
                {
                    EditorCacheAnalysisViews.CacheContent => CacheContentTemplate,
                    EditorCacheAnalysisViews.Issues => IssuesTemplate,
                    EditorCacheAnalysisViews.DKs => DKsTemplate,
                    EditorCacheAnalysisViews.Macros => MacrosTemplate,
                    _ => CacheContentTemplate
                }) ?? (new DataTemplate());
        }
    }
}
