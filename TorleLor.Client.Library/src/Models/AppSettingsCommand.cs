/*
 * Pairs a display name with an asynchronous relay command and an optional parameter for a settings
 * group's actions.
 */
using CommunityToolkit.Mvvm.Input;

namespace TorleLor.Client.Library.Models;

/// <summary>
/// Name and command are required and fixed once initialised.
/// </summary>
public class AppSettingsCommand
{
    /// <summary>
    /// The name of the command.
    /// </summary>
    public required string CommandName { get; init; }
    /// <summary>
    /// The command itself.
    /// </summary>
    public required IAsyncRelayCommand Command { get; init; }
    /// <summary>
    /// An optional command parameter to pass.
    /// </summary>
    public object? CommandParameter { get; init; } 
}
