/*
 * Lets a host choose how each dialog request is handled. Every request kind has a Register method
 * that takes a messenger MessageHandler for its own message type, and an Unregister counterpart
 * that removes it. RegisterHandler and UnregisterHandler act on the whole set at once. Most
 * message types come from the async messages namespace; the file and directory path requests use
 * plain message types, matching their synchronous methods in the basic dialog service.
 */
using CommunityToolkit.Mvvm.Messaging;
using OneOf;
using SiMon_Common.Messages;
using SiMon_Common.Messages.Async;
using SiMon_Common.ReturnValues;

namespace SiMon_Common.Interfaces.Services;

public interface ICustomizableSimonDialogService : ISimonDialogService
{
	/// <summary>
	/// Registers handlers for the whole set of request messages in one call, as opposed to the
	/// single-message methods below.
	/// </summary>
	void RegisterHandler();
	void RegisterNotificationMessageHandler(MessageHandler<object, NotificationMessageAsync> handler);
	void RegisterRequestColorMessageHandler(MessageHandler<object, RequestColorMessageAsync> handler);
	void RegisterRequestGenericSelectionMessageHandler(MessageHandler<object, RequestGenericSelectionMessageAsync> handler);
	void RegisterRequestValueFromSelectionMessageHandler(MessageHandler<object, RequestValueFromSelectionMessageAsync> handler);
	void RegisterRequestValueDescriptionTupleFromSelectionMessageHandler(MessageHandler<object, RequestValueDescriptionTupleFromSelectionMessageAsync> handler);
	void RegisterRequestPasswordMessageHandler(MessageHandler<object, RequestPasswordMessageAsync> handler);
	void RegisterRequestNumpadPasswordMessageHandler(MessageHandler<object, RequestNumpadPasswordMessageAsync> handler);
	void RegisterRequestLoginMessageHandler(MessageHandler<object, RequestLoginMessageAsync> handler);
	void RegisterYesNoCancelRequestMessageHandler(MessageHandler<object, YesNoCancelRequestMessageAsync> handler);
	void RegisterUserInputMessageHandler(MessageHandler<object, RequestUserInputMessageAsync> handler);
	/// <summary>
	/// File and directory path requests use the synchronous RequestFilePathMessage and
	/// RequestDirectoryPathMessage types rather than async messages.
	/// </summary>
	void RegisterRequestFilePathMessageHandler(MessageHandler<object, RequestFilePathMessage> handler);
	void RegisterRequestDirectoryPathMessageHandler(MessageHandler<object, RequestDirectoryPathMessage> handler);
	void RegisterOpenCodeEditorMessageHandler(MessageHandler<object, OpenTextInEditorWindowMessage> handler);
	void RegisterRequestXamlTypeMessageHandler(MessageHandler<object, RequestXamlTypeMessageAsync> handler);
	void RegisterMissingPackagesMessageHandler(MessageHandler<object, MissingPackageMessageAsync> handler);
	void RegisterRequestTriggerMessageHandler(MessageHandler<object, RequestTriggerMessageAsync> handler);
	void RegisterRequestImageSelectionMessageHandler(MessageHandler<object, RequestImageSelectionMessageAsync> handler);

	/// <summary>
	/// Removes the registrations as a whole; the methods below do it one message type at a time.
	/// </summary>
	void UnregisterHandler();
	void UnregisterNotificationMessageHandler();
	void UnregisterRequestColorMessageHandler();
	/// <summary>
	/// Pairs with RegisterRequestGenericSelectionMessageHandler, even though its name is shorter.
	/// </summary>
	void UnregisterGenericSelectionMessageHandler();
	void UnregisterRequestValueFromSelectionMessageHandler();
	void UnregisterRequestValueDescriptionTupleFromSelectionMessageHandler();
	void UnregisterRequestPasswordMessageHandler();
	void UnregisterRequestNumpadPasswordMessageHandler();
	void UnregisterRequestLoginMessageHandler();
	void UnregisterYesNoCancelRequestMessageHandler();
	void UnregisterUserInputMessageHandler();
	void UnregisterRequestFilePathMessageHandler();
	void UnregisterRequestDirectoryPathMessageHandler();
	void UnregisterOpenCodeEditorMessageHandler();
	void UnregisterRequestXamlTypeMessageHandler();
	void UnregisterMissingPackagesMessageHandler();
	void UnregisterRequestTriggerMessageHandler();
	/// <summary>
	/// Pairs with RegisterRequestImageSelectionMessageHandler, even though its name is shorter.
	/// </summary>
	void UnregisterRequestImageSelectionHandler();
}
