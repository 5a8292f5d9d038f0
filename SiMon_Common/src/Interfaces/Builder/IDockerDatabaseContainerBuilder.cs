/*
 * Fluent contract for describing a database container. The constraint ties TConcrete to the
 * builder type itself, so every setter returns the concrete builder and calls chain without casts.
 * Build then turns the accumulated settings into DockerDatabaseContainerData.
 */
using SiMon_Common.Services.Docker;

namespace SiMon_Common.Interfaces.Builder;

public interface IDockerDatabaseContainerBuilder<TConcrete> where TConcrete : DockerDatabaseContainerBuilder<TConcrete>
{
    public DockerDatabaseContainerData Build();

    public TConcrete SetContainerHostName(string name);
    public TConcrete SetContainerName(string name);
    public TConcrete SetEnvironmentVariable(string key, string value);
    public TConcrete SetPortBinding(int containerPort, int hostPort, string hostIP = "localhost");
    public TConcrete SetVolume(string containerPath, string hostPath, bool removeWhenContainerIsRemoved = false);
    public TConcrete AttachOutputs(bool attach = true);
    public TConcrete RemoveContainerAtShutdown(bool remove = true);
}
