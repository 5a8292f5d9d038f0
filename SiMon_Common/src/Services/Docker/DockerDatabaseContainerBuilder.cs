/*
 * Collects container settings through chained setter calls and turns them into a
 * DockerDatabaseContainerData. Each setter stores its value in a protected field or keyed
 * dictionary and returns the derived builder, so calls chain on the concrete type. Derived classes
 * implement Build; the SQL Server builder returns BuildBasicDataItem's result unchanged.
 */
using SiMon_Common.Interfaces.Builder;
using System.Collections.Generic;

namespace SiMon_Common.Services.Docker;

/// <summary>
/// TConcrete must be the deriving class itself, which makes the (TConcrete)this casts in the
/// setters valid.
/// </summary>
public abstract class DockerDatabaseContainerBuilder<TConcrete> : IDockerDatabaseContainerBuilder<TConcrete>
    where TConcrete : DockerDatabaseContainerBuilder<TConcrete>
{
    public abstract DockerDatabaseContainerData Build();

    protected string _ContainerName = string.Empty;
    protected string _ContainerHostName = string.Empty;
    protected bool _AttachOutputs = false;
    protected bool _RemoveContainerAtShutdown = false;

    /// <summary>
    /// These dictionaries are keyed by container path, environment variable name and container
    /// port, so setting an existing key again replaces the earlier entry and the last call wins.
    /// </summary>
    protected readonly Dictionary<string, VolumeData> _Volumes = [];
    protected readonly Dictionary<string, EnvironmentVariableData> _EnvironmentVariables = [];
    protected readonly Dictionary<int, PortBindingData> _PortBindings = [];

    protected DockerDatabaseContainerBuilder()
    {
    }

    /// <summary>
    /// Copies every entry into the new item's own dictionaries, so later setter calls do not change
    /// an item already built; the value records are shared.
    /// </summary>
    protected DockerDatabaseContainerData BuildBasicDataItem()
    {
        DockerDatabaseContainerData item = new DockerDatabaseContainerData
        {
            ContainerName = _ContainerName,
            ContainerHostName = _ContainerHostName,
            AttachOutputs = _AttachOutputs,
            RemoveAtShutdown = _RemoveContainerAtShutdown
        };

        foreach ((string key, VolumeData value) in _Volumes)
        {
            item.Volumes[key] = value;
        }

        foreach ((string key, EnvironmentVariableData value) in _EnvironmentVariables)
        {
            item.EnvironmentVariables[key] = value;
        }

        foreach ((int key, PortBindingData value) in _PortBindings)
        {
            item.PortBindings[key] = value;
        }

        return item;
    }

    public TConcrete SetContainerName(string name)
    {
        _ContainerName = name;
        return (TConcrete)this;
    }

    public TConcrete SetContainerHostName(string name)
    {
        _ContainerHostName = name;
        return (TConcrete)this;
    }

    public TConcrete SetEnvironmentVariable(string key, string value)
    {
        _EnvironmentVariables[key] = new EnvironmentVariableData(value);
        return (TConcrete)this;
    }

    /// <summary>
    /// Only one binding exists per container port: binding container port 5000 to host 6000 and
    /// then to 7000 leaves just 7000.
    /// </summary>
    public TConcrete SetPortBinding(int containerPort, int hostPort, string hostIP = "localhost")
    {
        _PortBindings[containerPort] = new PortBindingData(hostIP, hostPort);
        return (TConcrete)this;
    }

    public TConcrete SetVolume(string containerPath, string hostPath, bool removeWhenContainerIsRemoved = false)
    {
        _Volumes[containerPath] = new VolumeData(hostPath, removeWhenContainerIsRemoved);
        return (TConcrete)this;
    }

    public TConcrete AttachOutputs(bool attach = true)
    {
        _AttachOutputs = attach;
        return (TConcrete)this;
    }

    public TConcrete RemoveContainerAtShutdown(bool remove = true)
    {
        _RemoveContainerAtShutdown = remove;
        return (TConcrete)this;
    }
}
