/*
 * Construction stores the two caches, creates an evaluator over the same item cache when none is
 * given, and loads everything once; Refresh reloads the same way and then tells bindings and
 * derived classes about the change. Every load clears and refills an existing collection instead
 * of replacing it, so anything bound to those collections keeps working across refreshes. The item
 * counts are read live from the item cache dictionaries, and Refresh raises their change
 * notifications by hand.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Classes;
using SiMon_Common.Extensions;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;

namespace TorleLor.Editor.ViewModels
{
    /// <summary>
    /// Analysis of one page's editor item cache against the simulation cache: the variables, models
    /// and connections on the page with whether what they refer to exists, and the issues the
    /// result evaluator finds, grouped by type. The collections are filled in the constructor;
    /// <see cref="RefreshCommand"/> fills them again and then calls the update hooks, which derived
    /// view models use to refresh their views.
    /// </summary>
    public partial class EditorCacheAnalysisViewModel : ObservableObject
    {
        protected readonly clsCacheBase _SiMonCache;
        protected readonly EditorItemCache _ItemCache;
        protected readonly IEditorResultEvaluator _Evaluator;

        /// <summary>
        /// Readonly and only ever cleared and refilled, so a derived class can build a view over
        /// each collection once, in its constructor, and keep it.
        /// </summary>
        protected readonly ObservableCollection<DatakonfigDisplayHelper> _DKs = [];
        protected readonly ObservableCollection<MacroDisplayHelper> _Macros = [];
        protected readonly ObservableCollection<ConnectionDisplayHelper> _Connections = [];
        protected readonly ObservableCollection<FixableIssueGroup> _FixableIssues = [];

        /// <summary>
        /// Without an evaluator one is built over the given caches. With goToIssues the issues view
        /// is shown first, whatever start view is given.
        /// </summary>
        public EditorCacheAnalysisViewModel(clsCacheBase simonCache, EditorItemCache itemCache, IEditorResultEvaluator? evaluator = null,
            bool goToIssues = false, EditorCacheAnalysisViews startView = EditorCacheAnalysisViews.About)
        {
            _SiMonCache = simonCache;
            _ItemCache = itemCache;
            // The default evaluator works over the same item cache instance, so its issues
            // describe the same data as the other lists.
            _Evaluator = evaluator ?? new EditorResultEvaluator(simonCache, new EditorItemCacheManager(itemCache));

            // Only the private loaders run here, and the update hooks are not called, so a derived
            // constructor finds the collections already filled.
            LoadAll();

            // goToIssues takes precedence: with goToIssues true and startView About, the Issues
            // view is shown.
            CurrentView = goToIssues ? EditorCacheAnalysisViews.Issues : startView;
        }

        /// <summary>
        /// Holds every value of the enum, for the view selector.
        /// </summary>
        public IEnumerable<EditorCacheAnalysisViews> Views { get; } = Enum.GetValues<EditorCacheAnalysisViews>();

        [ObservableProperty]
        public partial EditorCacheAnalysisViews CurrentView { get; set; }

        public ObservableCollection<ConfigurationIssue> Issues { get; } = [];

        /// <summary>
        /// Computed from the cache on each read and never raised by the cache itself, which is why
        /// Refresh notifies each of them.
        /// </summary>
        public int DataKonfigCount => _ItemCache.DataKonfigData.Count;
        public int MacroCount => _ItemCache.MacroData.Count;
        public int ConnectionCount => _ItemCache.ConnectionData.Count;
        public int IOCount => _ItemCache.IOData.Count;
        public int AnnotationCount => _ItemCache.AnnotationData.Count;

        [RelayCommand]
        private void Refresh()
        {
            // The data is reloaded first, then counts are notified, then the hooks run, so each
            // hook already sees the new contents.
            LoadAll();

            OnPropertyChanged(nameof(DataKonfigCount));
            OnPropertyChanged(nameof(MacroCount));
            OnPropertyChanged(nameof(ConnectionCount));
            OnPropertyChanged(nameof(IOCount));
            OnPropertyChanged(nameof(AnnotationCount));

            OnDataKonfigsUpdated();
            OnMacrosUpdated();
            OnConnectionsUpdated();
            OnFixableIssuesUpdated();
        }

        /// <summary>
        /// Empty by default; these hooks run only from Refresh, never during construction.
        /// </summary>
        protected virtual void OnDataKonfigsUpdated()
        {
        }

        protected virtual void OnMacrosUpdated()
        {
        }

        protected virtual void OnConnectionsUpdated()
        {
        }

        protected virtual void OnFixableIssuesUpdated()
        {
        }

        private void LoadAll()
        {
            LoadDataKonfigs();
            LoadMacros();
            LoadConnections();
            LoadIssues();
        }

        private void LoadDataKonfigs()
        {
            _DKs.Clear();

            foreach (DataKonfigItemData data in _ItemCache.DataKonfigData.Values)
            {
                // A null name is looked up as an empty string; when no entry matches, Exists is
                // false and DataType stays empty.
                string sName = data.DataKonfigSName ?? string.Empty;
                _SiMonCache.NewDKCacheDictionary.TryGetValue(sName, out clsDataKonfig? dataKonfig);

                _DKs.Add(new DatakonfigDisplayHelper
                {
                    DisplayName = data.DisplayName,
                    SName = sName,
                    Exists = dataKonfig is not null,
                    DataType = dataKonfig?.valuetyp.ToString() ?? string.Empty,
                });
            }
        }

        private void LoadMacros()
        {
            _Macros.Clear();

            foreach (MacroItemData data in _ItemCache.MacroData.Values)
            {
                // First match by name in a linear scan. With no match, Code is empty and IsActive
                // is false; a found macro counts as active when istAktiv is nonzero.
                clsMacro? macro = _SiMonCache.CachedMacros.FirstOrDefault(x => x.sName == data.MacroSName);
                clsMacroVorlage? template = _SiMonCache.CachedMacroVorlagen.FirstOrDefault(x => x.sName == data.MacroTemplateSName);

                _Macros.Add(new MacroDisplayHelper
                {
                    DisplayName = data.DisplayName,
                    SName = data.MacroSName,
                    TemplateSName = data.MacroTemplateSName,
                    Code = macro?.MacroText ?? string.Empty,
                    Macro = macro,
                    Template = template,
                    MacroExists = macro is not null,
                    MacroTemplateExists = template is not null,
                    IsActive = macro is not null && macro.istAktiv != 0,
                });
            }
        }

        /// <summary>
        /// A connection runs from an output (its source) to an input (its target). It is invalid
        /// when one of its IOs or the item holding it is missing from the cache.
        /// </summary>
        private void LoadConnections()
        {
            _Connections.Clear();

            foreach (ConnectionItemData data in _ItemCache.ConnectionData.Values)
            {
                var (sourceName, sourceProperty, sourceType, sourceIssue) = DescribeIO(data.OutputID, "Output");
                var (targetName, targetProperty, targetType, targetIssue) = DescribeIO(data.InputID, "Input");

                // Only non-null issues are joined, so with both ends missing the text is "Output
                // {id} is missing, Input {id} is missing", and with both present it is empty.
                string issue = string.Join(", ", new[] { sourceIssue, targetIssue }.Where(x => x is not null));

                // An empty issue text is what marks the connection as valid.
                _Connections.Add(new ConnectionDisplayHelper(issue.Length == 0, issue)
                {
                    SourceName = sourceName,
                    SourcePropertyName = sourceProperty,
                    SourceType = sourceType,
                    TargetName = targetName,
                    TargetPropertyName = targetProperty,
                    TargetType = targetType,
                });
            }
        }

        private (string Name, string PropertyName, string Type, string? Issue) DescribeIO(Guid ioID, string side)
        {
            // An unknown IO ID yields empty name, property and type, plus an issue naming the side
            // and the ID.
            if (!_ItemCache.IOData.TryGetValue(ioID, out IOItemData? io))
                return (string.Empty, string.Empty, string.Empty, $"{side} {ioID} is missing");

            Guid parentID = io.ParentID;

            // Macros are checked before data configurations, so a parent ID present in both is
            // reported as a model.
            if (_ItemCache.MacroData.TryGetValue(parentID, out MacroItemData? macro))
                return (macro.MacroSName, io.IOName, "Model", null);

            if (_ItemCache.DataKonfigData.TryGetValue(parentID, out DataKonfigItemData? dataKonfig))
                return (dataKonfig.DataKonfigSName, io.IOName, "Variable", null);

            // The side is lowercased in the text, so an output IO named Temp with no parent item
            // gives "Item of output Temp is missing".
            return (string.Empty, io.IOName, string.Empty, $"Item of {side.ToLowerInvariant()} {io.IOName} is missing");
        }

        private void LoadIssues()
        {
            Issues.Clear();
            _FixableIssues.Clear();

            // The analysis must run before GetIssues so that the list reflects the current caches.
            _Evaluator.AnalyseCurrentConfig();
            List<ConfigurationIssue> issues = _Evaluator.GetIssues();

            Issues.AddRange(issues);

            // Groups follow the order in which each issue type first appears, and each group keeps
            // its issues in the evaluator's order.
            foreach (var group in issues.GroupBy(x => x.IssueType))
                _FixableIssues.Add(new FixableIssueGroup(group.Key, group.ToList()));
        }
    }
}
