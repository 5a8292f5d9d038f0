/*
 * Carries the API runner mode as an immutable positional record with value equality.
 */
using TorleLor.Shared.Enums;

namespace TorleLor.Shared.DTO
{
    public record ApiConfigurationDto(
        ApiRunnerMode RunnerMode
    );
}
