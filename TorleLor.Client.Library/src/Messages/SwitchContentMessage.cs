using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.ViewModels;

namespace TorleLor.Client.Library.Messages;

/// <summary>
/// Message to trigger switching the content in the main window
/// </summary>
/// <param name="ViewModelType"><see cref="Type"/> that implements <see cref="IViewModel"/> to switch content to</param>
/// <param name="Payload">Payload to provide to switch to</param>
/// <param name="CanNavigateBack">define whether the back - command should still be available</param>
public class SwitchContentMessage
{
    /// <summary>
    /// Message to trigger switching the content in the main window
    /// </summary>
    /// <param name="viewModelType"><see cref="Type"/> that implements <see cref="IViewModel"/> to switch content to</param>
    /// <param name="payload">Payload to provide to switch to</param>
    /// <param name="canNavigateBack">define whether the back - command should still be available</param>
    public SwitchContentMessage(Type viewModelType, object payload, bool canNavigateBack)
    {
        // The constructor does not check that viewModelType implements IViewModel; only the
        // SendSwitchContentMessage extension enforces that.
        ViewModelType = viewModelType;
        Payload = payload;

        // When false, receivers should not offer the back command after switching to this content.
        CanNavigateBack = canNavigateBack;
    }
    /// <summary>
    /// Type that implements <see cref="IViewModel"/>
    /// </summary>
    public Type ViewModelType { get; }
    /// <summary>
    /// Payload to provide to the switch
    /// </summary>
    public object Payload { get; }
    /// <summary>
    /// Define whether the back - command should still be available
    /// </summary>
    public bool CanNavigateBack { get; }
}

public static class SwitchContentMessageExtensions
{
    /// <summary>
    /// Triggers a swtich to the content for viewmodel <typeparamref name="T"/> using a history-memory to switch back via the back - command.
    /// </summary>
    /// <typeparam name="T">Type of ViewModel to switch to</typeparam>
    /// <param name="messenger">The messenger instance</param>
    /// <param name="payload">Payload to provide to switch to</param>
    /// <param name="canNavigateBack">Define whether the back - command should still be available</param>
    public static void SendSwitchContentMessage<T>(this IMessenger messenger, object payload = null, bool canNavigateBack = false)
    {
        // Resolves the generic argument to a Type so both overloads share the IViewModel check and
        // the send.
        var type = typeof(T);
        SendSwitchContentMessage(messenger, type, payload, canNavigateBack);
    }

    /// <summary>
    /// Triggers a swtich to the content for viewmodel <paramref name="type"/> using a history-memory to switch back via the back - command.
    /// </summary>
    /// <param name="messenger">The messenger instance</param>
    /// <param name="type">Type of ViewModel to switch to</param>
    /// <param name="payload">Payload to provide to switch to</param>
    /// <param name="canNavigateBack">Define whether the back - command should still be available</param>
    /// <exception cref="InvalidOperationException">If type does not inherit <see cref="IViewModel"/></exception>
    public static void SendSwitchContentMessage(this IMessenger messenger, Type type, object payload = null, bool canNavigateBack = false)
    {
        // The check runs before Send, so an invalid type never reaches any recipient. A null type
        // throws NullReferenceException here rather than InvalidOperationException.
        if (!type.IsAssignableTo(typeof(IViewModel)))
        {
            throw new InvalidOperationException("Can only switch to viewmodels implementing IViewModel");
        }
        // Payload and canNavigateBack default to null and false, so a plain switch leaves no way
        // back.
        messenger.Send(new SwitchContentMessage(type, payload, canNavigateBack));
    }
}
