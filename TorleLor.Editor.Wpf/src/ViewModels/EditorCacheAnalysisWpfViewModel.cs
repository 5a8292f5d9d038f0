/*
 * Wraps the four collections held by the base analysis view model in WPF collection views, so the
 * screen can sort and filter them without changing the underlying data. The constructor gets the
 * default views, sorts configurations and macros by name, and installs a predicate on each of the
 * first three views. Each predicate reads its filter string only when the view evaluates it, so a
 * new string takes effect only after a refresh. Refreshes come from the base's update hooks and
 * from the generated filter-string change hooks.
 */
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using SiMon_Classes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Frozen;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace TorleLor.Editor.ViewModels
{
    public partial class EditorCacheAnalysisWpfViewModel : EditorCacheAnalysisViewModel
    {
        [ObservableProperty]
        private ICollectionView? _DKView = null!;

        [ObservableProperty]
        private ICollectionView? _MacroView = null!;

        [ObservableProperty]
        private ICollectionView? _ConnectionsView = null!;

        [ObservableProperty]
        private ICollectionView? _FixableIssuesView = null!;

        [ObservableProperty]
        private string _DKFilterString = string.Empty;

        [ObservableProperty]
        private string _MacroFilterString = string.Empty;

        [ObservableProperty]
        private string _ConnectionFilterString = string.Empty;

        public EditorCacheAnalysisWpfViewModel(clsCacheBase prinomexCache, EditorItemCache itemCache, IEditorResultEvaluator? evaluator = null, bool goToIssues = false, EditorCacheAnalysisViews startView = EditorCacheAnalysisViews.About) : base(prinomexCache, itemCache, evaluator, goToIssues, startView)
        {
            // GetDefaultView returns one shared view per collection, so any other binding to these
            // collections sees the same sorting and filtering.
            DKView = CollectionViewSource.GetDefaultView(_DKs);
            MacroView = CollectionViewSource.GetDefaultView(_Macros);
            ConnectionsView = CollectionViewSource.GetDefaultView(_Connections);
            FixableIssuesView = CollectionViewSource.GetDefaultView(_FixableIssues);

            // The sort uses the property named by nameof, so renaming SName on the helper types
            // keeps this in step.
            DKView.SortDescriptions.Add(new SortDescription(nameof(DatakonfigDisplayHelper.SName), ListSortDirection.Ascending));
            MacroView.SortDescriptions.Add(new SortDescription(nameof(MacroDisplayHelper.SName), ListSortDirection.Ascending));

            DKView.Filter = DKFilter;
            MacroView.Filter = MacroFilter;
            ConnectionsView.Filter = ConnectionsFilter;
        }

        /// <summary>
        /// Items of any other type are hidden, and an empty or whitespace-only filter shows all
        /// items. Otherwise an item is kept when its SName contains the text: the filter "net"
        /// keeps "MainNetwork".
        /// </summary>
        private bool DKFilter(object item)
        {
            if (item is not DatakonfigDisplayHelper x)
                return false;

            if (string.IsNullOrWhiteSpace(DKFilterString))
                return true;

            if (FilterContains(x.SName, DKFilterString))
                return true;

            return false;
        }

        /// <summary>
        /// A macro stays visible if either its own name or its template's name contains the filter
        /// text.
        /// </summary>
        private bool MacroFilter(object item)
        {
            if (item is not MacroDisplayHelper x)
                return false;

            if (string.IsNullOrWhiteSpace(MacroFilterString))
                return true;

            if (FilterContains(x.SName, MacroFilterString))
                return true;

            if (FilterContains(x.TemplateSName, MacroFilterString))
                return true;

            return false;
        }

        /// <summary>
        /// A connection stays visible if any one of its six source or target fields contains the
        /// filter text, checked in order until one matches.
        /// </summary>
        private bool ConnectionsFilter(object item)
        {
            if (item is not ConnectionDisplayHelper x)
                return false;

            if (string.IsNullOrWhiteSpace(ConnectionFilterString))
                return true;

            if (FilterContains(x.SourceType, ConnectionFilterString))
                return true;

            if (FilterContains(x.TargetType, ConnectionFilterString))
                return true;

            if (FilterContains(x.SourceName, ConnectionFilterString))
                return true;

            if (FilterContains(x.TargetName, ConnectionFilterString))
                return true;

            if (FilterContains(x.SourcePropertyName, ConnectionFilterString))
                return true;

            if (FilterContains(x.TargetPropertyName, ConnectionFilterString))
                return true;

            return false;
        }

        /// <summary>
        /// The match ignores case under invariant culture rules, so "ABC" is found in "xabcx".
        /// </summary>
        private static bool FilterContains(string s1, string s2) => s1.Contains(s2, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Refresh re-reads the collection and applies the sort and filter again to its current
        /// contents.
        /// </summary>
        protected override void OnDataKonfigsUpdated()
        {
            DKView.Refresh();
        }

        protected override void OnMacrosUpdated()
        {
            MacroView.Refresh();
        }

        protected override void OnConnectionsUpdated()
        {
            ConnectionsView.Refresh();
        }

        protected override void OnFixableIssuesUpdated()
        {
            FixableIssuesView.Refresh();
        }

        /// <summary>
        /// The ObservableProperty generator calls this after the value changes. Refreshing runs the
        /// predicate again over every item.
        /// </summary>
        partial void OnDKFilterStringChanged(string value) => DKView?.Refresh();

        partial void OnMacroFilterStringChanged(string value) => MacroView?.Refresh();

        partial void OnConnectionFilterStringChanged(string value) => ConnectionsView.Refresh();
    }
}
