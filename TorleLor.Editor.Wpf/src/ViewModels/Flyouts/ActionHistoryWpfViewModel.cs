/*
 * Shows the workspace's action history newest first, through a sorted view over the base's
 * CurrentHistory collection that is refreshed whenever the history changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Interfaces.Services;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.Editor.ViewModels.Flyouts;

public partial class ActionHistoryWpfViewModel : ActionHistoryViewModel
{
    #region Fields, Properties and Constructors

    [ObservableProperty]
    private ICollectionView _CurrentHistoryView;

    public ActionHistoryWpfViewModel(IEditorWorkspaceService historyService, IMessenger messenger) 
        : base(historyService, messenger)
    {
        CurrentHistoryView = CollectionViewSource.GetDefaultView(CurrentHistory);
        // Sorting descending on Performed puts the most recent action at the top.
        CurrentHistoryView.SortDescriptions.Add(new SortDescription(nameof(Models.History.EditorActionHistoryItem.Performed), ListSortDirection.Descending));
    }
    #endregion

    #region BaseFlyoutViewModel Implementation
    protected override void OnHistoryCollectionChanged()
    {
        // Refresh re-applies the descending sort to every entry after the history changes.
        CurrentHistoryView.Refresh();
    }
    #endregion
}
