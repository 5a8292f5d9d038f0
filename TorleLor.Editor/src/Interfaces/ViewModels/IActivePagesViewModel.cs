/*
 * Declares a view model that lists open pages as EditorPageWrapper items. Its commands each take
 * one wrapper and open the properties of that page, clear it, close it or export it. It receives
 * highlight and add-page messages, and SendActivity posts text with a priority, Information by
 * default.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IActivePagesViewModel : IRecipient<HighlightPageMessage>, 
    IRecipient<AddPageToActivePagesMessage>
{
    ObservableCollection<EditorPageWrapper> ActivePages { get; }
    IRelayCommand<EditorPageWrapper> OpenPagePropertiesCommand { get; }
    IRelayCommand<EditorPageWrapper> ClearPageCommand { get; }
    IRelayCommand<EditorPageWrapper> ClosePageCommand { get; }
    IRelayCommand<EditorPageWrapper> ExportPageCommand { get; }
    void SendActivity(string text, MessagePriority priority = MessagePriority.Information);
}
