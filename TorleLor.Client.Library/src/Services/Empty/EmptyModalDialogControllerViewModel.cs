/*
 * Implements the modal dialog controller with no behaviour: HideController and every Receive
 * handler do nothing, so messages sent to it have no effect.
 */
namespace TorleLor.Client.Library.Services.Empty;

using System.ComponentModel;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Messages;
using TorleLor.Editor.Messages;
using SiMon_Common.Interfaces;
using SiMon_Common.Messages;


public class EmptyModalDialogControllerViewModel : IModalDialogControllerViewModel
{
    /// <summary>
    /// Both properties are get-only with no initializer, so IsVisible stays false and CurrentDialog
    /// stays null.
    /// </summary>
    public bool IsVisible { get; }
    public IDialogViewModel? CurrentDialog { get; }
    /// <summary>
    /// This class never raises the event, so anything bound to it never sees a change.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;
    public void HideController() { }
    public void Receive(SelectPageAndExecuteCommandMessage message) { }
    public void Receive(OpenPageImportOverviewMessage message) { }
    public void Receive(OpenModelConfigurationMessage message) { }
    public void Receive(OpenMapsControlMessage message) { }
    public void Receive(ReadOnlyEditorControlMessage message) { }
    public void Receive(OpenEditorActionDetailsMessage message) { }
    public void Receive(OpenWpfDiagramControlMessage message) { }
    public void Receive(OpenExcelImportControlMessage message) { }
    public void Receive(OpenDataSourceTypeSelectionControlMessage message) { }
    public void Receive(OpenCsvImportMessage message) { }
    public void Receive(OpenImportDataTransformationMessage message) { }
    public void Receive(SwitchedViewMessage message) { }
    public void Receive(NavigateBackMessage message) { }
}
