/*
 * Extends the editor view model with a sorted WPF view of the base class's available
 * configurations. The constructor wraps `_AvailableConfigurations` in its default collection view
 * and sorts it by `Identifier`, so bindings to `AvailableConfigurationsView` list configurations
 * in ascending order.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.ServiceManager;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels;
public partial class EditorWpfViewModel : EditorViewModel
{
    #region properties
    [ObservableProperty]
    ICollectionView availableConfigurationsView;

    #endregion properties

    #region construct and destructor

    /// <summary>
    /// Konstruktor der Klasse
    /// </summary>
    public EditorWpfViewModel(clsCacheBase cache, IMacroEditorViewModel macroEditorViewModel, IEditorServiceManager serviceManager) : base(cache,  macroEditorViewModel, serviceManager)
    {
        AvailableConfigurationsView = CollectionViewSource.GetDefaultView(_AvailableConfigurations);
        // The sort key is a property name given as a string, so it must match a property on the
        // configuration items.
        AvailableConfigurationsView.SortDescriptions.Add(new SortDescription("Identifier", ListSortDirection.Ascending));
    }
    #endregion
}
