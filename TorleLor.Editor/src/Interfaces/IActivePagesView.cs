/*
 * View contract that exposes the view model for the active pages.
 */
using TorleLor.Editor.Interfaces.ViewModels;

namespace TorleLor.Editor.Interfaces;

public interface IActivePagesView
{
    IActivePagesViewModel ViewModel { get; }
}
