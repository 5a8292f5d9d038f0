/*
 * Window that shows the analysis of one page's editor item cache against the simulation cache:
 * variables, models, connections and issues, one view at a time, chosen by the view selector.
 */
using MahApps.Metro.Controls;
using SiMon_Classes;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.ViewModels;

namespace TorleLor.Editor.Windows
{
    public partial class EditorCacheAnalysisWindow : MetroWindow
    {
        public EditorCacheAnalysisWindow(clsCacheBase simonCache, EditorItemCache itemCache, IEditorResultEvaluator? evaluator = null,
            bool goToIssues = false, EditorCacheAnalysisViews startView = EditorCacheAnalysisViews.About)
        {
            InitializeComponent();
            DataContext = new EditorCacheAnalysisWpfViewModel(simonCache, itemCache, evaluator, goToIssues, startView);
        }
    }
}
