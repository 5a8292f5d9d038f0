/*
 * Declares a view model exposing a bindable collection of clsDateString activity entries.
 */
using System.Collections.ObjectModel;
using SiMon_Classes;

namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IEditorActivityLogViewModel
{
    ObservableCollection<clsDateString> Activities { get; }
}
