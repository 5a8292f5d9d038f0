namespace TorleLor.Shared.Models;

/// <summary>
/// Resembles API issue details
/// </summary>
public class ApiIssueDetails
{
    /// <summary>
    /// Resembles an exception description
    /// </summary>
    public string? ExceptionDetails { get; set; }

    /// <summary>
    /// Resembles the actor
    /// </summary>
    public string Actor { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the location
    /// </summary>
    public string Location { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the details
    /// </summary>
    public string Details { get; set; } = string.Empty;
}
