using SQLite;

namespace SiMon_Common.Services.Docker;

/// <summary>
/// One stored SQL Server container, as a row of the local SQLite storage, keyed by container ID.
/// Holds the logins used for the container as given.
/// </summary>
public class MsSqlDockerContainerStartupData
{
    [PrimaryKey]
    [AutoIncrement]
    public int ID { get; set; }

    public string ContainerID { get; set; } = string.Empty;
    public string ContainerName { get; set; } = string.Empty;
    public string ContainerHostName { get; set; } = string.Empty;
    /// <summary>
    /// Host port mapped to the container's SQL Server port 1433.
    /// </summary>
    public int ContainerPort { get; set; }
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string SAPassword { get; set; } = string.Empty;
    public DateTime LastUpdate { get; set; }
}
