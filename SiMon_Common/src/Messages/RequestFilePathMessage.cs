/*
 * Asks a receiver to let the user pick one or more files. The request carries a file filter, a
 * multi-selection flag and an optional start location. The reply holds either the chosen file
 * paths or a cancelled marker. The result type follows the same rules as the directory version:
 * the list is always present, and it is empty when the result is cancelled.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using System.Collections.Generic;

namespace SiMon_Common.Messages;

public class RequestFilePathMessage(string fileFilter = "", bool allowMultiSelection = false, string? startupLocation = null) : RequestMessage<RequestFilePathMessageResults>, IMessage
{
    public string FileFilter { get; } = fileFilter;
    public bool AllowMultiSelection { get; } = allowMultiSelection;
    
    public string? StartupLocation { get; } = startupLocation;
}
public class RequestFilePathMessageResults 
{
    /// <summary>
    /// A new instance is created on every access, so callers never share one mutable cancelled
    /// object.
    /// </summary>
    public static RequestFilePathMessageResults CancelledResult => new RequestFilePathMessageResults{Cancelled = true};
    public List<string> Filepaths { get; } = [];
    /// <summary>
    /// Private, so the only results without paths come from CancelledResult or from an empty
    /// sequence passed in.
    /// </summary>
    private RequestFilePathMessageResults()
    {
        
    }
    public RequestFilePathMessageResults(string filepath) => Filepaths.Add(filepath);
    /// <summary>
    /// Adds the paths in order. A sequence of three paths gives Filepaths.Count == 3 and Cancelled
    /// set to false.
    /// </summary>
    public RequestFilePathMessageResults(IEnumerable<string> filepaths) => Filepaths.AddRange(filepaths);
    
    public bool Cancelled { get; private set; }
}
