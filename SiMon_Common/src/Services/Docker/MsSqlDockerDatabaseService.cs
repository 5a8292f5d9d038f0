/*
 * Runs one SQL Server container through Docker and keeps the state needed to drive it.
 * CreateSqlScriptDirectory writes an init script, built from the stored login, into a fresh temp
 * directory. CreateAndStartContainer pulls the image, then creates and starts a new container.
 * SelectContainerAsDBContainer instead starts an existing container from its stored data. Either
 * start path sets CurrentActiveContainerID and ContainerHasBeenStarted, which ContainerIsRunning,
 * RunInitScript, StopAndRemoveContainer and CleanUp check first. Container settings and
 * credentials are saved through local storage, and GetRunningSqlDBContainer pairs those saved
 * records with the containers Docker currently lists.
 */
namespace SiMon_Common.Services.Docker;

using OneOf;
using OneOf.Types;
using ReturnValues;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces.Services;

public class MsSqlDockerDatabaseService : IMsSqlDockerDatabaseService
{
    const string _ImageName = "mcr.microsoft.com/mssql/server";
    const string _ImageTag = "2022-latest";

    /// <summary>
    /// Empty until a start path succeeds; Reset clears it again.
    /// </summary>
    public string CurrentActiveContainerID { get; private set; } = string.Empty;
    public string TempDataTransferDirectory { get; private set; } = string.Empty;
    public bool ContainerHasBeenStarted { get; private set; } = false;
    /// <summary>
    /// Read by CleanUp, which stops and removes the container at shutdown only when this is true.
    /// It is taken from the request on create and forced to false when an existing container is
    /// reused.
    /// </summary>
    public bool RemoveContainerAtShutdown { get; private set; } = false;


    private readonly IDockerService _DockerService;
    private readonly ILocalStorageService _LocalStorageService;
    /// <summary>
    /// Set by CreateTemporaryDirectoryForSqlScripts and read by CreateDatabaseInitScript, so the
    /// directory must be created before the script is written.
    /// </summary>
    private string _TempScriptDirectory = string.Empty;
    private string _CurrentLoginName = string.Empty;
    private string _CurrentPassword = string.Empty;
    /// <summary>
    /// Login used by RunInitScript for its sa connection; empty until a container is created with a
    /// non-blank SA password or reused from stored data.
    /// </summary>
    private string _CurrentSAPassword = string.Empty;
    private string _CurrentHostname = string.Empty;
    /// <summary>
    /// Collects existing host paths whose volume is flagged for removal with the container; filled
    /// in CreateAndStartContainer and not cleared by Reset.
    /// </summary>
    private readonly List<string> _VolumesToRemoveWhenContainerIsRemoved = new List<string>();

    public MsSqlDockerDatabaseService(
        IDockerService dockerService,
        ILocalStorageService localStorageService)
    {
        _DockerService = dockerService;
        _LocalStorageService = localStorageService;
    }

    public async Task<DockerResult> PullImage(
        IProgress<global::Docker.DotNet.Models.JSONMessage>? progress = null,
        CancellationToken token = default)
    {
        // Pulls the fixed image and tag; progress and cancellation pass straight through to the
        // Docker service.
        var result = await _DockerService.CreateImage(_ImageName, _ImageTag, progress, token);
        return result;
    }

    /// <summary>
    /// Only stores the values; they are used by the parameterless CreateSqlScriptDirectory and
    /// saved with the container record by StoreContainerInformation.
    /// </summary>
    public void SetDBUserCredentials(string loginname, string password)
    {
        _CurrentLoginName = loginname;
        _CurrentPassword = password;
    }

    public CreateScriptDirectoryResult CreateSqlScriptDirectory()
    {
        // Uses whatever credentials were stored earlier by SetDBUserCredentials or
        // SelectContainerAsDBContainer; if none were set, both are empty strings and go into the
        // script as such.
        var loginname = _CurrentLoginName;
        var password = _CurrentPassword;
        // Order matters: the directory step sets _TempScriptDirectory, which the script step
        // reads. An error from either step is returned as is, and the path is returned only when
        // both succeed.
        var tempDirectoryResult = CreateTemporaryDirectoryForSqlScripts();
        if (!tempDirectoryResult.TryPickT0(out var scriptPath, out var error)) return error;

        var createInitScriptResult = CreateDatabaseInitScript(loginname, password);
        if (!createInitScriptResult.TryPickT0(out var success, out error)) return error;

        return scriptPath;
    }

    public CreateScriptDirectoryResult CreateSqlScriptDirectory(string loginname, string password)
    {
        // Storing the credentials first means a later CreateAndStartContainer saves this login
        // with the container record.
        SetDBUserCredentials(loginname, password);
        var tempDirectoryResult = CreateTemporaryDirectoryForSqlScripts();
        if (!tempDirectoryResult.TryPickT0(out var scriptPath, out var error)) return error;

        var createInitScriptResult = CreateDatabaseInitScript(loginname, password);
        if (!createInitScriptResult.TryPickT0(out var success, out error)) return error;

        return scriptPath;
    }

    public async Task<RunningContainerResult> GetRunningSqlDBContainer()
    {
        // Both lookups run before any check, so the stored records are read even when the daemon
        // is offline.
        var runningContainerResult = await _DockerService.ListContainers();
        var storedContainerDataItems = await _LocalStorageService.GetMsSqlDockerContainerStartupData();

        // Daemon-offline is checked before the list case so it is returned as its own result
        // rather than as the generic error.
        if (runningContainerResult.TryPickT1(out var daemonOffline, out _)) return daemonOffline;
        if (!runningContainerResult.TryPickT0(out var runningContainers, out _))
            return new ErrorData("Invalid result for running containers").AsError();

        // Keys running containers by ID for lookup; ToDictionary throws if the list holds the same
        // ID twice.
        var runningContainersByID = runningContainers.ToDictionary(x => x.ContainerID, x => x);

        var containerIDsAndData = new Dictionary<string, FoundContainerAndData>();
        // Keeps only stored records whose ID is non-blank and present among running containers; if
        // two records share an ID, the later one wins. Example: stored IDs a and b with running
        // IDs a and c give one entry, for a.
        foreach (var storedContainerData in storedContainerDataItems)
        {
            var containerID = storedContainerData.ContainerID;
            if (string.IsNullOrWhiteSpace(containerID)) continue;

            if (!runningContainersByID.TryGetValue(containerID, out var containerInfo)) continue;

            containerIDsAndData[containerID] = new FoundContainerAndData(
                containerInfo, storedContainerData);
        }

        return containerIDsAndData;
    }

    public async Task<StartContainerResult> SelectContainerAsDBContainer(
        MsSqlDockerContainerStartupData data,
        CancellationToken token = default)
    {
        var containerID = data.ContainerID;
        var startContainerResult = await _DockerService.StartContainer(containerID, token);

        // Success depends on the lookup that follows the start request, checked in this order:
        // daemon offline (T2), not found (T1), then the container itself (T0).
        var runningContainerResult = await _DockerService.FindContainer(containerID);
        if (runningContainerResult.TryPickT2(out var daemonOffline, out var runningContainer))
            return daemonOffline;
        if (runningContainerResult.TryPickT1(out _, out _))
            return new ErrorData("Found no running container with id " + containerID).AsError();
        if (!runningContainerResult.TryPickT0(out var container, out _))
            return new ErrorData("Invalid result for running container").AsError();

        var resultData = new StartContainerResultData
        {
            ContainerInfo = container
        };

        // Service state is taken from the stored record only after the container is found; missing
        // credentials become empty strings.
        CurrentActiveContainerID = containerID;
        ContainerHasBeenStarted = true;
        _CurrentSAPassword = data.SAPassword ?? string.Empty;
        _CurrentLoginName = data.Username ?? string.Empty;
        _CurrentPassword = data.Password ?? string.Empty;
        // Ensures CleanUp leaves a reused container in place.
        RemoveContainerAtShutdown = false;

        // Rewrites the stored record with a new LastUpdate.
        await StoreContainerInformation(data);
        return resultData.AsSuccess();
    }

    public async Task<StartContainerResult> CreateAndStartContainer(
        DockerDatabaseContainerData data,
        CancellationToken token = default)
    {
        // Stays true on early returns after the started check and on exceptions, so the finally
        // block undoes partial state. Only the started check and the full success path set it to false.
        var reset = true;
        try
        {
            if(ContainerHasBeenStarted)
            {
                // Leaves reset false so the finally block does not stop the container that is
                // already active.
                reset = false;
                return new ErrorData("Container has already been started. Stop it first or reset the service.").AsError();
            }

            var pullImageResult = await PullImage(null, token);
            // Pull results are checked daemon-offline first, then error; a pull failure returns
            // before any container or volume state is touched.
            if (pullImageResult.TryPickT2(out var daemonOffline, out var pullError))
            {
                return daemonOffline;
            }
            if (pullImageResult.TryPickT1(out var pullError2, out _))
            {
                return pullError2;
            }

            // A volume path is queued only when it is non-blank, already exists on the host and is
            // flagged RemoveWhenContainerIsRemoved.
            foreach (var volumeData in data.Volumes.Select(x => x.Value))
            {
                var volumePath = volumeData.Path;
                if (string.IsNullOrWhiteSpace(volumePath) || !Directory.Exists(volumePath))
                    continue;

                if (!volumeData.RemoveWhenContainerIsRemoved)
                    continue;

                _VolumesToRemoveWhenContainerIsRemoved.Add(volumePath);
            }

            // Yields "mcr.microsoft.com/mssql/server:2022-latest", the same image PullImage
            // fetched.
            string containerImage = $"{_ImageName}:{_ImageTag}";
            var createContainerResult = await _DockerService.CreateContainer(containerImage, data);
            if (createContainerResult.TryPickT2(out daemonOffline, out _))
            {
                return daemonOffline;
            }
            if (createContainerResult.TryPickT1(out var createError, out _))
            {
                return createError;
            }
            if(!createContainerResult.TryPickT0(out var response, out _))
                return new ErrorData("Invalid response while trying to start container").AsError();

            var createdContainerID = response.Value.ID;
            var startContainerResult = await _DockerService.StartContainer(createdContainerID, token);
            var started = startContainerResult.IsT0;
            // Service state is set only when the start call returns its success case.
            if (started)
            {
                CurrentActiveContainerID = createdContainerID;
                ContainerHasBeenStarted = true;
                RemoveContainerAtShutdown = data.RemoveAtShutdown;
            }

            // Get the current container info
            var runningContainerResult = await _DockerService.FindContainer(createdContainerID);
            // The lookup uses the new ID; any failure here returns with reset still true, so the
            // finally block tries to stop and remove the container.
            if (runningContainerResult.TryPickT2(out daemonOffline, out var runningContainer))
                return daemonOffline;
            if (runningContainerResult.TryPickT1(out _, out _))
                return new ErrorData("Found no running container with id " + createdContainerID).AsError();
            if (!runningContainerResult.TryPickT0(out var container, out _))
                return new ErrorData("Invalid result for running container").AsError();

            var resultData = new StartContainerResultData
            {
                ContainerInfo = container
            };

            // Persisted before reset is cleared, so an exception from storage also triggers the
            // cleanup in finally.
            await StoreContainerInformation(createdContainerID, data);
            reset = false;
            return resultData.AsSuccess();
        }
        finally
        {
            if(reset)
            {
                // StopAndRemoveContainer runs before Reset, so a started container is stopped and
                // removed before ContainerHasBeenStarted and the ID are cleared.
                await StopAndRemoveContainer(token);
                Reset();
            }
        }
    }

    private async Task StoreContainerInformation(
        string containerID,
        DockerDatabaseContainerData data)
    {
        // Updates the stored record for this ID if one exists, otherwise starts a new record keyed
        // by the ID.
        var containerInformation = await _LocalStorageService.GetMsSqlDockerContainerStartupData(containerID);
        if (containerInformation == null)
            containerInformation = new MsSqlDockerContainerStartupData
                {
                    ContainerID = containerID
                };

        containerInformation.ContainerHostName = data.ContainerHostName;
        containerInformation.ContainerName = data.ContainerName;
        // Stores the host port mapped to the SQL Server port; with no such binding, a loaded
        // record keeps its previous port.
        if (data.PortBindings.TryGetValue(DockerConstants.SQLServer.Port, out var port))
        {
            containerInformation.ContainerPort = port.HostPort;
        }
        // Credentials come from service state, not from data, so they reflect the last
        // SetDBUserCredentials or CreateSqlScriptDirectory call.
        containerInformation.Username = _CurrentLoginName;
        containerInformation.Password = _CurrentPassword;

        var saPassword = string.Empty;
        if (data.EnvironmentVariables.TryGetValue(DockerConstants.SQLServer.ENV_SA_Password, out var envData))
        {
            if (!string.IsNullOrWhiteSpace(envData.Data))
            {
                saPassword = envData.Data;
                // Cached so RunInitScript can log in as sa. It is set only when the SA_PASSWORD
                // variable is non-blank. A reused container restores it from its stored data.
                _CurrentSAPassword = saPassword;
            }
        }

        // Written even when empty, so a missing or blank SA_PASSWORD clears any previously stored
        // one.
        containerInformation.SAPassword = saPassword;
        containerInformation.LastUpdate = DateTime.Now;

        await _LocalStorageService.UpdateOrInsertMsSqlDockerContainerStartupData(containerInformation);
    }
    private async Task StoreContainerInformation(MsSqlDockerContainerStartupData data)
    {
        // Only stamps the time; every other field is saved as given.
        data.LastUpdate = DateTime.Now;
        await _LocalStorageService.UpdateOrInsertMsSqlDockerContainerStartupData(data);
    }

    /// <summary>
    /// Copies the container's output stream into a buffer every 500 ms until the timeout ends (the
    /// default of 10 seconds gives 10000 ms), tracing the output read so far on each pass. It
    /// returns true when the loop exits by seeing cancellation. It returns false, with the
    /// exception traced, when the copy or Task.Run throws, including on cancellation.
    /// </summary>
    private async Task<bool> WaitForContainerToInitialise(
        global::Docker.DotNet.MultiplexedStream stream,
        int waitForSeconds = 10)
    {

        using var tokenSource = new CancellationTokenSource(1000 * waitForSeconds);
        var token = tokenSource.Token;

        using var memoryStream = new MemoryStream();

        try
        {
            await Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(500);
                    await stream.CopyOutputToAsync(null, memoryStream, null, token);

                    // The buffer is never reset, so each trace repeats everything read so far.
                    var currentContent = System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
                    System.Diagnostics.Trace.TraceInformation(currentContent);
                }
            }, token);

            return true;
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(ex.ToString());
            return false;
        }
    }

    public async Task<ContainerStatusResult> ContainerIsRunning()
    {
        // Without a started container there is no ID to query, so this returns an error instead of
        // calling Docker.
        if (!ContainerHasBeenStarted) return new ErrorData("Container has not been started").AsError();

        return await _DockerService.ContainerIsRunning(CurrentActiveContainerID);
    }

    public async Task<DockerResult> RunInitScript(CancellationToken token = default)
    {
        if(!ContainerHasBeenStarted) return new ErrorData("Container has not been started").AsError();

        // Two guards: the started flag and a non-blank ID.
        var activeContainerID = CurrentActiveContainerID;
        if (string.IsNullOrWhiteSpace(activeContainerID))
            return new ErrorData("Container ID unknown").AsError();


        var hostname = _CurrentHostname;
        var saPassword = _CurrentSAPassword;

        // Builds a sqlcmd call that logs in as sa to master and runs the init script from the
        // scripts volume path inside the container; -S is added only when a hostname is set.
        CommandBuilder commandBuilder = new CommandBuilder();
        commandBuilder.AppendCommand("/opt/mssql-tools18/bin/sqlcmd");
        if (!string.IsNullOrWhiteSpace(hostname)) commandBuilder.AppendProperty("-S", hostname);
        commandBuilder.AppendProperty("-U", "sa");
        commandBuilder.AppendProperty("-P", saPassword);
        commandBuilder.AppendProperty("-d", "master");
        commandBuilder.AppendSwitch("-No");
        commandBuilder.AppendProperty("-i", $"{DockerConstants.SQLServer.ScriptsVolumePath}/{DockerConstants.SQLServer.InitDBScriptName}");

        var runScriptCommand = commandBuilder.GetCommand();
        System.Diagnostics.Trace.TraceInformation("Running init script in container " + activeContainerID);

        var runCommandResult = await _DockerService.RunContainerCommand(activeContainerID, runScriptCommand, token);
        // Error is checked before daemon-offline here; only the T0 case counts as success.
        if (runCommandResult.TryPickT1(out var error, out _)) return error;
        if (runCommandResult.TryPickT2(out var daemonOffline, out _)) return daemonOffline;
        if (!runCommandResult.TryPickT0(out var success, out _))
            return new ErrorData("Invalid result").AsError();

        return new Success();
    }

    public async Task<DockerResult> StopAndRemoveContainer(CancellationToken token = default)
    {
        if (!ContainerHasBeenStarted) return new ErrorData("Container has not been started").AsError();

        // The ID is copied before Reset clears CurrentActiveContainerID, so removal still targets
        // this container.
        var activeContainerID = CurrentActiveContainerID;
        if (string.IsNullOrWhiteSpace(activeContainerID))
            return new ErrorData("Container ID unknown").AsError();

        var stopResult = await _DockerService.StopContainer(activeContainerID, token);
        // State is reset only after a successful stop; on a failed stop the service still reports
        // the container as started.
        if (stopResult.IsT0)
        {
            Reset();
        }

        // Removal runs even if the stop failed, and its result is ignored; the caller sees only
        // the stop result.
        await _DockerService.RemoveContainer(activeContainerID, token);

        return stopResult;
    }

    private TempDirectoryResult CreateTemporaryDirectoryForSqlScripts()
    {
        try
        {
            string execPath;
            // The folder name is the local time to the millisecond (yyyyMMdd_HHmmssfff), placed
            // under a docker-init-scripts folder in the temp path. If that folder already exists,
            // the loop builds a new name until the clock moves on.
            do
            {
                var tempFolderPath = System.IO.Path.GetTempPath();
                var dateTimeFolder = DateTime.Now.ToString("yyyyMMdd_HHmmssfff");
                execPath = System.IO.Path.Combine(tempFolderPath, "docker-init-scripts", dateTimeFolder);
            }
            while (Directory.Exists(execPath));

            // CreateDirectory also creates a missing docker-init-scripts parent; any exception,
            // such as from a full or inaccessible temp folder, becomes an error result.
            Directory.CreateDirectory(execPath);
            _TempScriptDirectory = execPath;
            return execPath.AsSuccess();
        }
        catch (Exception error)
        {
            return error.AsError("Error while trying to create temp folder. Maybe temp folder is full?");
        }
    }

    private CreateInitScriptResult CreateDatabaseInitScript(string loginname, string password)
    {
        var scriptDirectory = _TempScriptDirectory;

        // Precondition: CreateTemporaryDirectoryForSqlScripts must have succeeded first; otherwise
        // this fails without writing anything.
        if (string.IsNullOrWhiteSpace(scriptDirectory) || !System.IO.Directory.Exists(scriptDirectory))
            return new ErrorData("Script directory 'scriptPath' does not exist").AsError();

        // - Create init-db-script
        var scriptPath = System.IO.Path.Combine(scriptDirectory, DockerConstants.SQLServer.InitDBScriptName);
        SqlServerInitScriptBuilder initScriptBuilder = new SqlServerInitScriptBuilder();
        // The given login and password become the admin user in the generated script.
        var initScriptResult = initScriptBuilder
            .SetAdminUser(loginname)
            .SetAdminPassword(password)
            .CreateInitScript();
        if (initScriptResult.TryPickT1(out var error, out _))
            return error;
        if (!initScriptResult.TryPickT0(out var scriptData, out var error2))
            return new ErrorData("Failed to create init-script").AsError();

        // Overwrites any existing script file; an IO exception here is not caught and reaches the
        // caller.
        System.IO.File.WriteAllText(scriptPath, scriptData.Value);

        return new Success();
    }

    public void Reset()
    {
        // Clears only the active-container fields; credentials, RemoveContainerAtShutdown and the
        // queued volume paths are left as they are.
        ContainerHasBeenStarted = false;
        CurrentActiveContainerID = string.Empty;
        TempDataTransferDirectory = string.Empty;
    }

    public async Task CleanUp()
    {
        // Runs at shutdown only for a started container flagged for removal; a reused container
        // has that flag set to false.
        if (!ContainerHasBeenStarted) return;
        if (!RemoveContainerAtShutdown) return;

        try
        {
            // Gives stop and remove 5 seconds together; a timeout or other exception is traced
            // rather than thrown.
            using var tokenSource = new CancellationTokenSource(5000);
            await StopAndRemoveContainer(tokenSource.Token);
        }
        catch (Exception)
        {
            System.Diagnostics.Trace.TraceError("Failed to shutdown container in time");
        }
    }
}
