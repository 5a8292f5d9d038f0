/*
 * Drives a SQL Server database in a local container. It pulls the image, sets database user
 * credentials and a script directory, then creates and starts a container or selects an existing
 * one. It can then run the init script and stop and remove the container. ContainerHasBeenStarted
 * and CurrentActiveContainerID expose the container it works with, which is why ContainerIsRunning
 * takes no ID.
 */
using System.Threading;
using System.Threading.Tasks;
using Docker.DotNet.Models;
using SiMon_Common.ReturnValues;
using System;
using SiMon_Common.Services.Docker;

namespace SiMon_Common.Interfaces.Services;

public interface IMsSqlDockerDatabaseService
{
	public bool ContainerHasBeenStarted { get; }
	public string CurrentActiveContainerID { get; }
	Task<DockerResult> PullImage(IProgress<JSONMessage> progress = null, CancellationToken token = default);
	void SetDBUserCredentials(string loginname, string password);
	CreateScriptDirectoryResult CreateSqlScriptDirectory();
	CreateScriptDirectoryResult CreateSqlScriptDirectory(string loginname, string password);
	Task<StartContainerResult> CreateAndStartContainer(DockerDatabaseContainerData data, CancellationToken token = default);
	Task<RunningContainerResult> GetRunningSqlDBContainer();
	Task<StartContainerResult> SelectContainerAsDBContainer(MsSqlDockerContainerStartupData data, CancellationToken token = default);
	Task<ContainerStatusResult> ContainerIsRunning();
	Task<DockerResult> RunInitScript(CancellationToken token = default);
	Task<DockerResult> StopAndRemoveContainer(CancellationToken token = default);
	void Reset();
	Task CleanUp();
}
