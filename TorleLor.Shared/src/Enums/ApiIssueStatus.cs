/*
 * Unknown is zero, so an unset value reads as Unknown; Open is 1, Resolved 2.
 */
namespace TorleLor.Shared.Enums;

public enum ApiIssueStatus
{
    Unknown = 0,
    Open,
    Resolved
}
