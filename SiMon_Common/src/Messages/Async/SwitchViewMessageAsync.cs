/*
 * Defines an awaitable navigation request that carries a target view type, an optional payload and
 * a flag for navigating back. It also adds IMessenger extension methods that check whether the
 * target implements IViewModel before sending. Unlike the synchronous version, this message
 * derives from AsyncRequestMessage<bool>, so receivers reply with a bool.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.ViewModels;
using System;

namespace SiMon_Common.Messages.Async;

/// <summary>
/// This is the async version of <see cref="SwitchViewMessage"/>.
/// </summary>
public class SwitchViewMessageAsync : AsyncRequestMessage<bool>
{
    public Type TargetType { get; }
    public object? Payload { get; }
    /// <summary>
    /// All three values are set once here and exposed through getter-only properties.
    /// </summary>
    public SwitchViewMessageAsync(Type targetType, object? payload = null, bool canNavigateBack = false)
    {
        TargetType = targetType;
        Payload = payload;
        CanNavigateBack = canNavigateBack;
    }
    
    /// <summary>
    /// Whether you can switch back to the parent view.
    /// NOTE: We assume that the parent view is the view type we are currently on.
    /// </summary>
    public bool CanNavigateBack { get; }
}

/// <summary>
/// Works the same as <see cref="SwitchViewMessageExtensions"/> except async.
/// </summary>
public static class SwitchViewMessageAsyncExtensions
{
    public static void SendSwitchContentMessage<T>(this IMessenger messenger, object? payload = null, bool canNavigateBack = false)
    {
        var targetType = typeof(T);

        messenger.SendSwitchContentAsyncMessage(targetType, payload, canNavigateBack);
    }
    /// <summary>
    /// Throws InvalidOperationException before any message is built. For example, typeof(string) is
    /// rejected, and nothing is sent.
    /// </summary>
    public static void SendSwitchContentAsyncMessage(this IMessenger messenger, Type type, object? payload = null, bool canNavigateBack = false)
    {
        if (!type.IsAssignableTo(typeof(IViewModel)))
        {
            throw new InvalidOperationException("Can only switch to viewmodels implementing IViewModel");
        }

        SwitchViewMessageAsync? switchViewMessageAsync = new(type, payload, canNavigateBack);
        // The sent message is not returned, so callers of this method have no reference through
        // which to await the receiver's bool reply.
        messenger.Send(switchViewMessageAsync);
    }
}
