/*
 * Defines a message class that carries a page export and the async command used to finish the
 * import.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages
{

	public class OpenPageImportOverviewMessage : IMessage
	{

		public EditorPageExport Export { get; }

		public IAsyncRelayCommand FinishImportCommand { get; }

		/// <summary>
		/// Both arguments are stored as given, and the properties are getter-only, so they cannot
		/// change after construction.
		/// </summary>
		public OpenPageImportOverviewMessage(EditorPageExport editorPageExport, IAsyncRelayCommand finishImportCommand)
		{
			Export = editorPageExport;
			FinishImportCommand = finishImportCommand;
		}

	}

}
