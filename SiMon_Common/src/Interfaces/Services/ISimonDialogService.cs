/*
 * Extends the basic dialog requests with client-specific ones: XAML type, trigger and image
 * selection, a text editor window and a missing-packages prompt. The selection requests that can
 * fail return OneOf results that tell a value apart from Cancelled and Invalid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OneOf;
using SiMon_Classes;
using SiMon_Common.Messages.Async;
using SiMon_Common.ReturnValues;

namespace SiMon_Common.Interfaces.Services;


public interface ISimonDialogService : IBasicDialogService
{
	Task<OneOf<NameAndXamlType, Cancelled, Invalid>> SendXamlTypeSelectionRequest();
	Task<string> SendTriggerSelectionRequest(List<string> availableTrigger);
	Task OpenTextInEditorWindow(string title, string message, bool openAsDialogWindow = false, string dialogIdentifier = null);
	Task<bool> SendPackagesAreMissing(List<MissingDependency> packages);
	Task<OneOf<RequestImageSelectionResult, Cancelled, Invalid>> SendImageSelectionRequest(clsBilder cachedImage, clsBilder packageImage);
}
