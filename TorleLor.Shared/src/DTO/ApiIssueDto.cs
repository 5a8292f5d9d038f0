/*
 * Describes one issue by its type Guid, timestamp, name, description and solving hint.
 */
using System;

namespace TorleLor.Shared.DTO
{
    public record ApiIssueDto(
        Guid IssueTypeId,
        DateTime Timestamp,
        string IssueName,
        string IssueDescription,
        string SolvingHint
    );
}
