/*
 * Describes a navigation request as a target type, an optional payload and a flag for going back.
 * It also adds IMessenger extension methods that check the target type before sending. The generic
 * overload only turns T into a Type and delegates to the other overload, so both paths go through
 * the same IViewModel check.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;
using SiMon_Common.ViewModels;

namespace SiMon_Common.Messages;

public class SwitchViewMessage(Type targetType, object? payload = null, bool canNavigateBack = false)
{
    public Type TargetType { get; } = targetType;
    public object? Payload { get; } = payload;
    public bool CanNavigateBack { get; } = canNavigateBack;
}

public static class SwitchViewMessageExtensions
{
    /// <summary>
    /// For example, SendSwitchContentMessage&lt;MyViewModel&gt;() sends the same message as passing
    /// typeof(MyViewModel) to the overload below.
    /// </summary>
    public static void SendSwitchContentMessage<T>(this IMessenger messenger, object? payload = null, bool canNavigateBack = false) 
    {
        var targetType = typeof(T);
        messenger.SendSwitchContentMessage(targetType, payload, canNavigateBack);
    }
    public static void SendSwitchContentMessage(this IMessenger messenger, Type type, object? payload = null, bool canNavigateBack = false) 
    {
        // Throws before anything is sent, so a type such as typeof(string) never reaches receivers
        // by this path. Building a SwitchViewMessage directly bypasses this check.
        if (!type.IsAssignableTo(typeof(IViewModel)))
        {
            throw new InvalidOperationException("Can only switch to viewmodels implementing IViewModel");
        }
        SwitchViewMessage switchViewMessage = new(type, payload, canNavigateBack);
        messenger.Send(switchViewMessage);
    }
}
