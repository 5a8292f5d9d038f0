/*
 * Result types for Docker operations, built as OneOf unions that each hold exactly one case. Most
 * pair a success payload with Error<ErrorData> and DaemonOffline; ListContainerResult has no error
 * case and CreateScriptDirectoryResult has no daemon case, so a match on each type must cover only
 * its own cases.
 */
using Docker.DotNet;
using OneOf;
using OneOf.Types;
using SiMon_Common.Services.Docker;

// ReSharper disable once CheckNamespace
namespace SiMon_Common.ReturnValues;

[GenerateOneOf]
public partial class DockerResult : OneOfBase<Success, Error<ErrorData>, DaemonOffline>;

[GenerateOneOf]
public partial class DockerCommandResult : OneOfBase<Success<string>, Error<ErrorData>, DaemonOffline>;

[GenerateOneOf]
public partial class DockerAttachResult : OneOfBase<Success<MultiplexedStream>, Error<ErrorData>, DaemonOffline>;

/// <summary>
/// A mutable snapshot of one container; its string properties start empty rather than null.
/// </summary>
public class ContainerInfo
{
    /// <summary>
    /// Holds default(DateTime) until it is assigned.
    /// </summary>
    public DateTime Created { get; set; }
    public string ImageName { get; set; } = string.Empty;
    public string ContainerID { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
}

[GenerateOneOf]
public partial class FindContainerResult : OneOfBase<ContainerInfo, Error<ErrorData>, DaemonOffline>;

[GenerateOneOf]
public partial class ListContainerResult : OneOfBase<List<ContainerInfo>, DaemonOffline>;

[GenerateOneOf]
public partial class CreateScriptDirectoryResult : OneOfBase<Success<string>, Error<ErrorData>>;

[GenerateOneOf]
public partial class ContainerStatusResult : OneOfBase<bool, Error<ErrorData>, DaemonOffline>;
