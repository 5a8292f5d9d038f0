using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Client.Library.Models;

/// <summary>
///     Container for API issues.
/// </summary>
public partial class ApiIssueContainer : ObservableObject
{
    /// <summary>
    ///     The timestamp of the issue.
    /// </summary>
    [ObservableProperty] 
    private DateTime _Timestamp;
    /// <summary>
    ///     The name of the issue.
    /// </summary>
    [ObservableProperty] 
    private string _IssueName = string.Empty;
    /// <summary>
    ///     The description of the issue.
    /// </summary>
    [ObservableProperty] 
    private string _IssueDescription = string.Empty;
    /// <summary>
    ///     The solving hint of the issue.
    /// </summary>
    [ObservableProperty] 
    private string _SolvingHint = string.Empty;
    /// <summary>
    ///     Indicates whether the issue is extended.
    /// </summary>
    [ObservableProperty] 
    private bool _IsExtended = false;
}
