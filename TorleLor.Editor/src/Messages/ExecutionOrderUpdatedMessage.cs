using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for informing consumers that an execution order has been updated
/// </summary>
/// <param name="ItemData">The item that was updated</param>
/// <param name="UpdatedExecutionOrder">The execution order that was updated to</param>
public record ExecutionOrderUpdatedMessage(MacroItemData ItemData, int UpdatedExecutionOrder);
