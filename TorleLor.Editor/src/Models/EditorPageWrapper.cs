/*
 * Wraps an editor page or the global configuration as an observable workspace tab. For a page, the
 * wrapper copies the page's header and issue flag at construction. It then keeps them in sync by
 * listening to the page's PropertyChanged event. CleanUp detaches that handler and should run when
 * the tab is discarded, so the page no longer holds a reference to the wrapper.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using SiMon_Common.Models;
using TorleLor.Editor.Enums;
using System;
using System.ComponentModel;

namespace TorleLor.Editor.Models
{
    public partial class EditorPageWrapper : ObservableObject, ICleanUp
    {
        [ObservableProperty]
        private string _Header = "";

        [ObservableProperty]
        private bool _IsCurrentlySelected;

        [ObservableProperty]
        private bool _HasIssues;

        [ObservableProperty]
        private ContentPosition _ContentPosition;

        [ObservableProperty]
        private bool _HasContentPositionSet;

        public WorkspaceType WorkspaceType { get; }
        public EditorPage Page { get; }

        public bool IsGlobalConfiguration => WorkspaceType == WorkspaceType.GlobalConfiguration;
        public bool CanClose { get; }

        /// <summary>
        /// Private, so instances come through factories such as FromPage. A Page workspace without
        /// a page throws ArgumentNullException before any event is wired.
        /// </summary>
        private EditorPageWrapper(WorkspaceType workspaceType, EditorPage page = null)
        {
            WorkspaceType = workspaceType;
            Page = page;

            if (workspaceType == WorkspaceType.Page && page == null)
                throw new ArgumentNullException(nameof(page));

            switch (workspaceType)
            {
                case WorkspaceType.GlobalConfiguration:
                    Header = "Global";
                    break;
                case WorkspaceType.Page:
                    Header = page?.PageHeader ?? "Page";
                    HasIssues = page?.HasIssues ?? false;
                    // Only page workspaces can be closed; the global configuration keeps CanClose
                    // false.
                    CanClose = true;

                    if (page != null)
                        page.PropertyChanged += Page_PropertyChanged;
                    break;
            }
        }

        public static EditorPageWrapper FromPage(EditorPage page)
        {
            return new EditorPageWrapper(WorkspaceType.Page, page);
        }

        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is not EditorPage page)
                return;

            // Property names are compared exactly, so only PageHeader and HasIssues changes are
            // mirrored and other page changes are ignored.
            if (string.Equals(e.PropertyName, nameof(EditorPage.PageHeader)))
                Header = page.PageHeader;

            if (string.Equals(e.PropertyName, nameof(EditorPage.HasIssues)))
                HasIssues = page.HasIssues;
        }

        public void CleanUp()
        {
            if (Page != null)
                Page.PropertyChanged -= Page_PropertyChanged;
        }
    }
}
