/*
 * Wraps the base log's Activities collection in a WPF collection view and refreshes that view
 * whenever the collection changes, running both steps through the dispatcher service. The view is
 * created in the constructor before the change handler is attached, so a change raised later finds
 * ActivitiesView already set, and the handler's null check covers the case where it is not.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Data;

using CommunityToolkit.Mvvm.ComponentModel;

using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.ViewModels
{
    public partial class EditorActivityLogWpfViewModel : EditorActivityLogViewModel
    {
        #region Fields

        private readonly IDispatcherService _DispatcherService;

        #endregion Fields

        #region Properties

        [ObservableProperty]
        private ICollectionView? _activitiesView;

        #endregion Properties

        #region Constructors

        public EditorActivityLogWpfViewModel(
            IBasicDialogService dialogService,
            IEditorActivityLogService editorActivityLogService,
            IDispatcherService dispatcherService)
            : base(dialogService, editorActivityLogService)
        {
            _DispatcherService = dispatcherService;

            // GetDefaultView runs through the dispatcher because a WPF collection view is tied to
            // the thread that creates it.
            _DispatcherService.Invoke(() =>
                ActivitiesView = CollectionViewSource.GetDefaultView(Activities));

            Activities.CollectionChanged += Activities_CollectionChanged;
        }

        #endregion Constructors

        #region Eventhandlers

        private void Activities_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            _DispatcherService.Invoke(() =>
            {
                // Refresh re-applies any sort, filter or grouping on the view to the current
                // contents of Activities.
                ActivitiesView?.Refresh();
            });
        }


        #endregion Eventhandlers
    }
}
