using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for selecting the target page and to then execute the target command
/// </summary>
/// <param name="command">The command to execute</param>
public class SelectPageAndExecuteCommandMessage(IRelayCommand command)
{
    /// <summary>
    /// The command to execute after the selection message has been received
    /// </summary>
    public IRelayCommand Command { get; } = command;
}
