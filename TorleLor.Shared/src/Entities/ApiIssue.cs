using TorleLor.Shared.Enums;

namespace TorleLor.Shared.Entities;

/// <summary>
/// Resebmles issues that occured during api runtime
/// </summary>
public class ApiIssue
{
    /// <summary>
    /// Database identifier
    /// </summary>
    public Guid ApiIssueId { get; set; }

    /// <summary>
    /// Database identifier of the parent api issue type
    /// </summary>
    public Guid ApiIssueTypeId { get; set; }

    /// <summary>
    /// Timestamp when it occured
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Issue status
    /// </summary>
    public ApiIssueStatus Status { get; set; }

    /// <summary>
    /// Status comment
    /// </summary>
    public string StatusComment { get; set; } = string.Empty;

    /// <summary>
    /// Parent API issue type
    /// </summary>
    public ApiIssueType ApiIssueType { get; set; } = null!;

    /// <summary>
    /// Actor
    /// </summary>
    public string Actor { get; set; } = string.Empty;

    /// <summary>
    /// Location
    /// </summary>
    public string Location { get; set; } = string.Empty;

    /// <summary>
    /// Details
    /// </summary>
    public string Details { get; set; } = string.Empty;

    /// <summary>
    /// Exception Details
    /// </summary>
    public string? ExceptionDetails { get; set; } = null;
}
