/*
 * Copies an API issue DTO's timestamp, name, description and solving hint into a client-side issue
 * container.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Mapper;

public static class ApiIssueMapper
{
    public static ApiIssueContainer FromDto(this ApiIssueDto dto)
    {
        return new ApiIssueContainer()
        {
            Timestamp = dto.Timestamp,
            IssueName = dto.IssueName,
            IssueDescription = dto.IssueDescription,
            SolvingHint = dto.SolvingHint
        };
    }
}
