/*
 * Wraps a Docker daemon for image and container work: pulling images with optional progress, and
 * finding, listing, creating, starting, stopping and removing containers. It can also attach to a
 * container's output and run commands inside a container. Each call returns a result type from
 * SiMon_Common.ReturnValues, and most long-running calls accept a CancellationToken.
 */
using System;
using Docker.DotNet.Models;
using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using System.Threading;
using System.Threading.Tasks;

using Error = OneOf.Types.Error<SiMon_Common.ReturnValues.ErrorData>;

namespace SiMon_Common.Interfaces.Services;

public interface IDockerService
{
	void InitialiseLocalService();
	Task<bool> CheckDockerDaemonRunning();
	/// <summary>
	/// tag defaults to latest, and progress, when given, receives the daemon's JSONMessage updates.
	/// </summary>
	Task<DockerResult> CreateImage(string imageIdentifier, string tag = "latest", IProgress<JSONMessage> progress = null, CancellationToken token = default);
	Task<FindContainerResult> FindContainer(string id);
	Task<ListContainerResult> ListContainers();
	Task<ContainerStatusResult> ContainerIsRunning(string containerID);
	Task<CreateContainerResult> CreateContainer(string imageIdentifier, SiMon_Common.Services.Docker.DockerDatabaseContainerData data);
	Task<DockerResult> StartContainer(string containerID, CancellationToken token = default);
	Task<DockerResult> StopContainer(string containerID, CancellationToken token = default);
	Task<DockerResult> RemoveContainer(string containerID, CancellationToken token = default);
	Task<DockerAttachResult> AttachOutput(string containerID, CancellationToken token = default);
	/// <summary>
	/// A three-way result: the command output as Success&lt;string&gt;, an Error carrying
	/// ErrorData, or DaemonOffline.
	/// </summary>
	Task<OneOf<Success<string>, Error, DaemonOffline>> RunContainerCommand(string containerID, string command, CancellationToken token = default);
}
