/*
 * Reports since when the API has been running, whether it has issues, and the list of those
 * issues.
 */
using System;
using System.Collections.Generic;

namespace TorleLor.Shared.DTO
{
    public record ApiHealthStatusDto(
        DateTime RunningSince,
        bool HasIssues,
        List<ApiIssueDto> Issues
    );
}
