/*
 * Asks a receiver to let the user pick one or more directories, optionally starting at a given
 * location. The receiver replies with a results object that either lists the chosen paths or is
 * marked as cancelled. A cancelled result always has an empty path list, so callers should check
 * Cancelled rather than the count.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using System.Collections.Generic;

namespace SiMon_Common.Messages;

public class RequestDirectoryPathMessage(bool allowMultiSelection = false, string? startupLocation = null) : RequestMessage<RequestDirectoryPathMessageResults>, IMessage
{
    public bool AllowMultiSelection { get; } = allowMultiSelection;
    public string? StartupLocation { get; } = startupLocation;
}
public class RequestDirectoryPathMessageResults
{
    /// <summary>
    /// Each access builds a new instance, so no caller can change a cancelled result that another
    /// caller holds.
    /// </summary>
    public static RequestDirectoryPathMessageResults CancelledResult => new RequestDirectoryPathMessageResults{Cancelled = true};
    public List<string> Filepaths { get; } = [];
    /// <summary>
    /// Private, so code outside this class gets a result without paths only through CancelledResult
    /// or by passing an empty sequence.
    /// </summary>
    private RequestDirectoryPathMessageResults()
    {
        
    }
    public RequestDirectoryPathMessageResults(string filepath) => Filepaths.Add(filepath);
    /// <summary>
    /// Every item of the sequence is added in order. For example, two paths give a list with two
    /// entries and Cancelled set to false.
    /// </summary>
    public RequestDirectoryPathMessageResults(IEnumerable<string> filepaths) => Filepaths.AddRange(filepaths);
    
    public bool Cancelled { get; private set; }
}
