// ReSharper disable once CheckNamespace

using Docker.DotNet.Models;
using OneOf;
using OneOf.Types;

namespace SiMon_Common.ReturnValues;

[GenerateOneOf]
public partial class CreateContainerResult : OneOfBase<Success<CreateContainerResponse>, Error<ErrorData>, DaemonOffline>;

/// <summary>
/// The required modifier makes callers set ContainerInfo in the object initializer, or the code
/// won't compile.
/// </summary>
public class StartContainerResultData
{
    public required ContainerInfo ContainerInfo { get; set; }
}

[GenerateOneOf]
public partial class TempDirectoryResult : OneOfBase<Success<string>, Error<ErrorData>>;

[GenerateOneOf]
public partial class CreateInitScriptResult : OneOfBase<Success, Error<ErrorData>>;
