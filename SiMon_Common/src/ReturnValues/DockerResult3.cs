/*
 * Pairs a found container with its startup data, and defines the result unions that carry such
 * pairs by string key or one started container.
 */
using OneOf;
using OneOf.Types;
using SiMon_Common.Services.Docker;

namespace SiMon_Common.ReturnValues;

public record FoundContainerAndData(ContainerInfo RunningContainer, MsSqlDockerContainerStartupData StartupData);

[GenerateOneOf]
public partial class RunningContainerResult : OneOfBase<Dictionary<string, FoundContainerAndData>, Error<ErrorData>, DaemonOffline>;

[GenerateOneOf]
public partial class StartContainerResult : OneOfBase<Success<StartContainerResultData>, Error<ErrorData>, DaemonOffline>;
