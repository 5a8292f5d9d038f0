/*
 * Holds the finished container settings and renders each dictionary as one string per entry, in
 * host:container or key=value form, following dictionary enumeration order.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace SiMon_Common.Services.Docker;

public class DockerDatabaseContainerData
{
    public Dictionary<string, VolumeData> Volumes { get; } = [];
    public Dictionary<string, EnvironmentVariableData> EnvironmentVariables { get; } = [];
    public Dictionary<int, PortBindingData> PortBindings { get; } = [];

    public required string ContainerName { get; init; }
    public required string ContainerHostName { get; init; }
    public bool AttachOutputs { get; init; }
    public bool RemoveAtShutdown { get; init; }

    public List<string> GetVolumeParameters()
    {
        // The host path comes first: container path "/db" with host path "/srv/db" yields
        // "/srv/db:/db".
        return Volumes.Select(x => x.Value.Path + ":" + x.Key).ToList();
    }

    public List<string> GetPortBindingParameters()
    {
        // Only the two ports appear and HostIP is not used, so container port 5000 bound to host
        // 6000 yields "6000:5000".
        return PortBindings.Select(x => $"{x.Value.HostPort}:{x.Key}").ToList();
    }

    public List<string> GetEnvironmentParameters()
    {
        return EnvironmentVariables.Select(x => x.Key + "=" + x.Value.Data).ToList();
    }
}

public record VolumeData(string Path, bool RemoveWhenContainerIsRemoved = false);

public record EnvironmentVariableData(string Data);

public record PortBindingData
(
    string HostIP,
    int HostPort
);
