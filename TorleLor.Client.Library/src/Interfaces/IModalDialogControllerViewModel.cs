/*
 * Describes the view model that shows modal dialogs. It receives messenger messages that open
 * particular controls, switch views or go back. It reports whether it is visible and which dialog
 * is current, and it can be hidden on request.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces;
using SiMon_Common.Messages;
using TorleLor.Client.Library.Messages;
using TorleLor.Editor.Messages;
using System.ComponentModel;

namespace TorleLor.Client.Library.Interfaces
{
    public interface IModalDialogControllerViewModel : INotifyPropertyChanged,
        IRecipient<SwitchedViewMessage>,
        IRecipient<SelectPageAndExecuteCommandMessage>,
        IRecipient<OpenPageImportOverviewMessage>,
        IRecipient<OpenModelConfigurationMessage>,
        IRecipient<OpenMapsControlMessage>,
        IRecipient<ReadOnlyEditorControlMessage>,
        IRecipient<OpenEditorActionDetailsMessage>,
        IRecipient<OpenWpfDiagramControlMessage>,
        IRecipient<OpenExcelImportControlMessage>,
        IRecipient<OpenDataSourceTypeSelectionControlMessage>,
        IRecipient<OpenCsvImportMessage>,
        IRecipient<OpenImportDataTransformationMessage>,
        IRecipient<NavigateBackMessage>
    {
        public bool IsVisible { get; }
        /// <summary>
        /// This is null when no dialog is open.
        /// </summary>
        public IDialogViewModel? CurrentDialog { get; }

        public void HideController();
    }
}
